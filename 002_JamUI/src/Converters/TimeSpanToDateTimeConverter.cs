/*
 * Shows a TimeSpan as a DateTime offset from DateTime.MinValue and reads back only its TimeOfDay.
 * So 26 hours goes out as one day past the minimum and comes back as 2 hours.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Jam.UI.Converters
{
	[ValueConversion(typeof(TimeSpan), typeof(DateTime))]
	public class TimeSpanToDateTimeConverter : IValueConverter
	{
		#region Methods

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			return DateTime.MinValue + ( TimeSpan )pValue;
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			return ( ( DateTime )pValue ).TimeOfDay;
		}

		#endregion Methods
	}
}
