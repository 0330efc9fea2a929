using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a Visiblity.Visible, if the value is not null, otherwise Visiblity.Collapsed is returned.
    /// </summary>
    [ValueConversion( typeof( Object ), typeof( Visibility ) )]
    public sealed class NotNullToVisibilityConverter : IValueConverter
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
        /// Converts a Visiblity.Visible, if the value is not null, otherwise Visiblity.Collapsed is returned.
        /// </summary>
        /// <param name="pValue">Value.</param>
        /// <param name="pTargetType">Target type.</param>
        /// <param name="pParameter">Parameters.</param>
        /// <param name="pCulture">Culture.</param>
        /// <returns>As described above.</returns>
        public Object Convert( Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture )
        {
            // Only a Visibility target is accepted; binding any other property type throws at
            // binding time instead of returning a value the target cannot take.
            if ( pTargetType != typeof( Visibility ) )
            {
                throw new InvalidOperationException( "Converter can only convert to value of type Visibility." );
            }

            // Only null counts as absent, so an empty string, a zero or
            // DependencyProperty.UnsetValue still yields Visible.
            Boolean visible = pValue != null;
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
            // Use this converter in one-way bindings only; a two-way binding throws here when the
            // target value changes.
            throw new InvalidOperationException( "Converter cannot convert back." );
        }
        #endregion
    }
}
