using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts multible "object" to <see cref="Visibility"/>.
    /// </summary>
    [ValueConversion(typeof(Object), typeof(Visibility))]
    public sealed class MultiVisibilityConverter : IMultiValueConverter
    {
        #region Properties
        /// <summary>
        /// Needs only one <see cref="Visibility"/> to be <see cref="Visibility.Visible"/> to return <see cref="Visibility.Visible"/>.
        /// </summary>
        public Boolean OnlyOneNeedsToBeVisible { get; set; }
        #endregion

        #region IMultiValueConverter Members
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="pValue">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces.</param>
        /// <param name="pTargetType">The type of the binding target property.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value.If the method returns null, the valid null value is used.</returns>
        public Object Convert(Object[] pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            // A null values array returns null, which lets the binding use its fallback value.
            if (pValue != null)
            {
                // Any other target type is rejected here, before the values are looked at.
                if (pTargetType == typeof(Visibility))
                {
                    if (OnlyOneNeedsToBeVisible)
                    {
                        // Values that are not Visibility are ignored. An empty filtered set has no
                        // Visible entry, so the result is Hidden.
                        if (pValue.Where(x => x is Visibility).Any(x => (Visibility)x == Visibility.Visible))
                        {
                            return Visibility.Visible;
                        }

                        // Hidden, not Collapsed, so the element keeps its layout space.
                        return Visibility.Hidden;
                    }
                    else
                    {
                        // All is true for an empty set, so no Visibility values means Visible. For
                        // example, Visible plus Collapsed gives Hidden, while Visible plus a
                        // string gives Visible.
                        if (pValue.Where(x => x is Visibility).All(x => (Visibility)x == Visibility.Visible))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Hidden;
                    }
                }
                else
                {
                    throw new InvalidOperationException("Converter can only convert to value of type Visibility.");
                }
            }

            return null;
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>An array of values that have been converted from the target value back to the source values.</returns>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            // Several source values cannot be rebuilt from one Visibility.
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
