using System;
using System.Globalization;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a <b>null</b> value to a false <see cref="Boolean"/>.
    /// </summary>
    [ValueConversion(typeof(Object), typeof(Boolean))]
    public sealed class NotNullToBooleanConverter : IValueConverter
    {
        #region Properties
        /// <summary>
        /// Inverts the coversion from <see cref="Boolean"/> to <b>null</b>.
        /// </summary>
        public Boolean InvertConversion { get; set; }
        #endregion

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
            if (!InvertConversion)
            {
                // Any non-null value, including false, 0 or an empty string, gives true.
                return (pValue == null) ? false : true;
            }
            else
            {
                // Inverted, only null gives true.
                return (pValue == null);
            }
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
            // The original object cannot be recovered from a flag.
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
