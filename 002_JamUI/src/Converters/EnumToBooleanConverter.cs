using System;
using System.Globalization;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts an enum value to true when it equals the converter parameter, and back from true to the parameter.
    /// A string parameter is read as a member name of the value's enum type.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Tells whether the value equals the parameter.
        /// </summary>
        /// <param name="pValue">The enum value of the binding source.</param>
        /// <param name="pTargetType">The type of the binding target property.</param>
        /// <param name="pParameter">The enum value, or its name, to compare with.</param>
        /// <param name="pCulture">Not used.</param>
        /// <returns>A boxed bool.</returns>
        public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
        {
            if (pValue == null)
            {
                return false;
            }

            return pValue.Equals(ToEnumValue(pParameter, pValue.GetType()));
        }

        /// <summary>
        /// Gives the parameter for true; anything else leaves the source unchanged.
        /// </summary>
        /// <param name="pValue">The bool of the binding target.</param>
        /// <param name="pTargetType">The enum type of the binding source.</param>
        /// <param name="pParameter">The enum value, or its name, that true stands for.</param>
        /// <param name="pCulture">Not used.</param>
        /// <returns>The enum value, or <see cref="Binding.DoNothing"/>.</returns>
        public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
        {
            if (true.Equals(pValue))
            {
                return ToEnumValue(pParameter, pTargetType);
            }

            return Binding.DoNothing;
        }

        #endregion IValueConverter Members

        #region Methods

        /// <summary>
        /// Reads a string parameter as a member name of the enum type; other parameters are returned as they are.
        /// </summary>
        /// <param name="pParameter">The converter parameter.</param>
        /// <param name="pEnumType">The enum type, or null when unknown.</param>
        /// <returns>The enum value the parameter stands for.</returns>
        private static object ToEnumValue(object pParameter, Type pEnumType)
        {
            string lName = pParameter as string;
            if (lName != null && pEnumType != null && pEnumType.IsEnum)
            {
                return Enum.Parse(pEnumType, lName, true);
            }

            return pParameter;
        }

        #endregion Methods
    }
}
