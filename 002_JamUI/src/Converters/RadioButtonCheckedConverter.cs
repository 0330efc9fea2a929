/*
 * Checks a button when the bound value equals the parameter. Checking writes the parameter back,
 * while unchecking returns Binding.DoNothing so the source keeps the other button's value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Jam.UI.Converters
{
	[Obsolete("Use EnumToBooleanConverter instead. (17.03.2016)")]
	public class RadioButtonCheckedConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			return pValue.Equals(pParameter);
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			if (pValue.Equals(true))
				return pParameter;
			return Binding.DoNothing;
		}

		#endregion IValueConverter Members
	}
}
