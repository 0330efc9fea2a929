using System;
using System.Globalization;
using System.Windows.Data;
using Jam.ExtensionMethods;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a <see cref="Double"/> into a negative <see cref="Double"/> value.
    /// </summary>
    [ValueConversion(typeof(Double), typeof(Double))]
    public sealed class PanelWidthConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="pValue">The value produced by the binding source.</param>
        /// <param name="pTargetType">The type of the binding target property.</param>
        /// <param name="pPArameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public Object Convert(Object pValue, Type pTargetType, Object pPArameter, CultureInfo pCulture)
        {
            // The unboxing needs a boxed Double exactly. A boxed int or null throws.
            Double dValue = (Double)pValue;
            // For example, 200 becomes -200. Zero gives -0, which compares equal to 0.
            Double dNegative = dValue * -1.0d;
            return dNegative;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="pValue">The value that is produced by the binding target.</param>
        /// <param name="pTargetType">The type to convert to.</param>
        /// <param name="pPArameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>Throws <see cref="InvalidOperationException"/>.</returns>
        /// <exception cref="System.InvalidOperationException">Converter can only convert from double to a negative value of the double value</exception>
        public Object ConvertBack(Object pValue, Type pTargetType, Object pPArameter, CultureInfo pCulture)
        {
            // Only the forward negation is supported.
            throw new InvalidOperationException("Converter can only convert from double to a negative value of the double value");
        }
        #endregion
    }
}
