using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Jam.ComponentModel;
using Jam.ExtensionMethods;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Used for displaying localized enum text in a WPF application.
    /// </summary>
    [ValueConversion(typeof(Object), typeof(String))]
    public class EnumToDisplayNameConverter : IValueConverter
    {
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
            // A null source shows as empty text rather than the fallback null value.
            if (pValue == null)
                return String.Empty;

            // An enum member's ToString name matches its field name, which is how its attributes
            // are found. A combined flags value such as "A, B", or an undefined number, has no
            // matching field.
            var fieldInfo = pValue.GetType().GetField(pValue.ToString());

            // Values without a matching field, including non-enum objects, show their ToString
            // text.
            if (fieldInfo == null)
                return pValue.ToString();

            LocalizedDescriptionAttribute[] attributes = (LocalizedDescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), false);

            // Only the first LocalizedDescriptionAttribute is used. An empty or null description
            // falls back to the member name.
            if (attributes.Length > 0)
            {
                if (!String.IsNullOrEmpty(attributes[0].Description))
                    return attributes[0].Description;
            }

            return pValue.ToString();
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
            // Display names are not mapped back to enum values.
            throw new InvalidOperationException("Converter cannot convert back.");
        }
        #endregion
    }
}
