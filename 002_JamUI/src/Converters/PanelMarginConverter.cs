/*
 * Turns a double into a Thickness that has only a right margin, set to the negated value, so 120
 * gives a right margin of -120. Any non-double input throws, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
	/// <summary>
	/// Converts a double into a thickness whose right margin is the negated value.
	/// </summary>
	[ValueConversion(typeof(double), typeof(double))]
	public sealed class PanelMarginConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			if (( pValue is double ))
			{
				double _Val = ( double )pValue;
				return new Thickness(0, 0, _Val * ( -1d ), 0);
			}
			throw new InvalidOperationException("Only double value can convert");
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			throw new InvalidOperationException("Converter can only convert from double to double");
		}

		#endregion IValueConverter Members
	}
}
