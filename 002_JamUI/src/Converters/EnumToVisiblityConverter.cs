/*
 * Binding converter that shows an element when the bound value equals the converter parameter and
 * collapses it otherwise; InvertVisibility flips the result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    public class EnumToVisiblityConverter : IValueConverter
    {
        #region Public Properties

        public bool InvertVisibility { get; set; }

        #endregion
        #region IValueConverter Members

        public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
        {
            // Static object.Equals compares type as well as value, so the parameter must be the
            // enum value itself; a string holding the member's name never matches.
            var visible = Equals(pValue, pParameter);
            if (InvertVisibility)
            {
                visible = !visible;
            }

            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
        {
            // Only one-way bindings are supported.
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
