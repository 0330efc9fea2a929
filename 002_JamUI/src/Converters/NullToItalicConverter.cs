using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a null value to Italic <see cref="FontStyle"/>.
    /// </summary>
    [ValueConversion(typeof(Object), typeof(FontStyles))]
    public sealed class NullToItalicConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="pValue">The value produced by the binding source.</param>
        /// <param name="pTargetType">The type of the binding target property.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public Object Convert(Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            // Any target other than FontStyle, such as string, throws instead of returning a
            // default.
            if (pTargetType == typeof(FontStyle))
            {
                // Null reads as italic and any value, even an empty string, reads as normal.
                return (pValue == null) ? FontStyles.Italic : FontStyles.Normal;
            }
            
            throw new InvalidOperationException("Converter can only convert to value of type FontStyles.");
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="pValue">The value that is produced by the binding target.</param>
        /// <param name="pTargetType">The type to convert to.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public Object ConvertBack(Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            // A font style cannot be turned back into the value it stood for.
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
