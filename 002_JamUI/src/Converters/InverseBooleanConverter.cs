using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a boolean value to the opposite.
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class InverseBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        /// <exception cref="T:System.InvalidOperationException">target must be a boolean</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The branch follows the target type, not the type of the value.
            if (targetType == typeof(Boolean))
            {
                return !((Nullable<Boolean>)value ?? false);
            }
            else if (targetType == typeof(Nullable<Boolean>))
            {
                // For a nullable target, null stays null and is not treated as false.
                Nullable<Boolean> val = (Nullable<Boolean>)value;

                return (val.HasValue) ? new Nullable<Boolean>(!val.GetValueOrDefault()) : default(Nullable<Boolean>);
            }
            else
            {
                // Any other target type throws rather than guessing.
                throw new InvalidOperationException("The target must be a boolean or nullable boolean");
            }
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation undoes itself, so the way back is the same conversion.
            return this.Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
