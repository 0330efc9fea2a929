using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a <see cref="bool"/> to an instance of <see cref="Visibility"/>.
    /// </summary>
    [ValueConversion(typeof(Nullable<Boolean>), typeof(Visibility))]
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        #region Properties
        /// <summary>
        /// Inverts a <see cref="Visibility"/> value.
        /// </summary>
        public Boolean InvertVisibility { get; set; }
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
            // Null counts as true, so a missing value is Visible unless inverted. For example, the
            // string "False" parses to false, while a value that cannot be converted throws.
            var currentValue = (pValue == null) ? true : System.Convert.ToBoolean(pValue, pCulture);

            // Inverting comes after the null default, so an inverted null becomes Collapsed.
            if (InvertVisibility)
            {
                currentValue = !currentValue;
            }

            // Collapsed, not Hidden, so the element gives up its layout space.
            return (currentValue) ? Visibility.Visible : Visibility.Collapsed;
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
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
