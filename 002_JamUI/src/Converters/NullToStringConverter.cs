using System;
using System.Globalization;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a null value to a specified string.
    /// </summary>
    [ValueConversion(typeof(Object), typeof(String))]
    public sealed class NullToStringConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to empty, so null shows as empty text until StringValue is set.
        /// </summary>
        private String m_String = String.Empty;

        /// <summary>
        /// Specifies the String for the converter to convert if the input is null.
        /// </summary>
        public String StringValue
        {
            get { return m_String; }
            set { m_String = value; }
        }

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
            // Non-null values pass through unchanged and are not turned into strings. If
            // StringValue is set to null, null is returned.
            return (pValue == null) ? StringValue : pValue;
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
            // The fallback text cannot be told apart from real text, so there is no way back.
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
