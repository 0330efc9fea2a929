/*
 * Turns a control's validation errors into one display string, with one error per line. It is also
 * a markup extension, so XAML can create it inline without a resource. Any other input gives an
 * empty string, and converting back throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace SmartCallMonitorApplication.Core.Converter
{
    [ValueConversion(typeof(ReadOnlyObservableCollection<ValidationError>), typeof(String))]
    public class ValidationErrorsToStringConverter : MarkupExtension, IValueConverter
    {
        public override Object ProvideValue(IServiceProvider pServiceProvider)
        {
            return new ValidationErrorsToStringConverter();
        }

        public Object Convert(Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            if (pValue is ReadOnlyObservableCollection<ValidationError>)
            {
                var validationErrors = pValue as ReadOnlyObservableCollection<ValidationError>;
                // Error content that is not a string becomes null, and Join writes that as an
                // empty line.
                return String.Join("\n", validationErrors.Select(e => e.ErrorContent as String).ToArray());
            }
            return String.Empty;
        }

        public Object ConvertBack(Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            throw new InvalidOperationException("this case should not be used");
        }
    }
}
