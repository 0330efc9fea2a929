using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a Visiblity.Visible, if the value is greater than 0, otherwise Visiblity.Collapsed is returned.
    /// </summary>
    [ValueConversion( typeof( Int32 ), typeof( Visibility ) )]
    public sealed class NotZeroToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets whether the visiblity is inverted, meaning that it will be visible when the input values are empty, null or zero and will be collapsed when visible.
        /// </summary>
        public bool InvertVisibility
        {
            get;
            set;
        }

        #region IValueConverter Members

        /// <summary>
        /// Converts a Visiblity.Visible, if the value is greater than 0, otherwise Visiblity.Collapsed is returned.
        /// </summary>
        /// <param name="pValue">Value.</param>
        /// <param name="pTargetType">Target type.</param>
        /// <param name="pParameter">Parameters.</param>
        /// <param name="pCulture">Culture.</param>
        /// <returns>As described above.</returns>
        public Object Convert( Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture )
        {
            // As in the null converter, only a Visibility target is accepted and any other throws.
            if ( pTargetType != typeof( Visibility ) )
            {
                throw new InvalidOperationException( "Converter can only convert to value of type Visibility." );
            }

            // Anything not boxed as Int32, including null, a long, a double or the string "5",
            // falls back to 0 and is treated as no count.
            Int32 value = pValue is Int32 ? (Int32)pValue : 0;
            // Negative counts are hidden like zero; with InvertVisibility set, negatives and
            // non-Int32 values become Visible.
            Boolean visible = value > 0;

            if ( this.InvertVisibility )
            {
                visible = !visible;
            }
            return ( visible ? Visibility.Visible : Visibility.Collapsed );
        }

        /// <summary>
        /// Not defined for this implementation of the inteface.
        /// </summary>
        /// <param name="pValue">Value.</param>
        /// <param name="pTargetType">Target type.</param>
        /// <param name="pParameter">Parameters.</param>
        /// <param name="pCulture">Culture.</param>
        /// <returns>Throws exception.</returns>
        public Object ConvertBack( Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture )
        {
            // Only one-way bindings may use this converter; writing back from the target throws.
            throw new InvalidOperationException( "Converter cannot convert back." );
        }
        #endregion
    }
}
