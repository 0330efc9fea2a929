/*
 * Scales a base font size by a zoom factor, so a base of 12 and a factor of 1.5 give 18.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
	[ValueConversion(typeof(double), typeof(double))]
	public sealed class ZoomToFontSizeConverter : IValueConverter
	{
		#region Properties

		public double OriginalFontSize
		{
			get { return m_OriginalFontSize; }
			set { m_OriginalFontSize = value; }
		}

		#endregion Properties

		#region Fields

		/// <summary>
		/// Defaults to the system message font size until OriginalFontSize is set.
		/// </summary>
		private double m_OriginalFontSize = SystemFonts.MessageFontSize;

		#endregion Fields

		#region Methods

		/// <exception cref="System.ArgumentException">Cannot zoom below zero.</exception>
		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			// Only a double target is served. The value must be a boxed double or the cast throws,
			// and a factor of zero yields a font size of zero.
			if (pTargetType == typeof(double))
			{
				double _Factor = ( double )pValue;
				if (_Factor < 0)
				{
					throw new ArgumentException("Cannot zoom below zero.");
				}
				return OriginalFontSize * _Factor;
			}
			throw new InvalidOperationException("Converter can only convert to value of type double.");
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			throw new InvalidOperationException("Converter cannot convert back.");
		}

		#endregion Methods
	}
}
