/*
 * Chains its converters in list order, and each one receives the previous output with the same
 * target type, parameter and culture. An empty group returns the value unchanged, and converting
 * back throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Jam.UI.Converters
{
	[ValueConversion(typeof(object), typeof(object))]
	public class ValueConverterGroup : List<IValueConverter>, IValueConverter
	{
		#region Methods

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			return this.Aggregate(pValue, (current, converter) => converter.Convert(current, pTargetType, pParameter, pCulture));
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			throw new NotSupportedException();
		}

		#endregion Methods
	}
}
