/*
 * Masks a string so that only its last character stays readable.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
	/// <summary>
	/// Masks a text with stars, leaving only its last character visible.
	/// </summary>
	[ValueConversion(typeof(string), typeof(string))]
	public sealed class TextToStarConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			if (( pValue is string ) && !string.IsNullOrEmpty(pValue.ToString()))
			{
				// Uses Length - 1 stars plus the last character, so "secret" gives "*****t" and a
				// one-character string stays as it is. Null, empty or non-string values return an
				// empty string.
				string _Str = new string('*', pValue.ToString().Length - 1);
				var _Last = pValue.ToString().Last();

				return _Str + _Last;
			}
			return String.Empty;
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			throw new InvalidOperationException("Converter cannot convert back.");
		}

		#endregion IValueConverter Members
	}
}
