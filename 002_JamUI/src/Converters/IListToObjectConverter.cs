using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Jam.ExtensionMethods;

namespace Jam.UI.Converters
{
    /// <summary>
    /// A type converter class for converting <see cref="IList{T}"/>
    /// to <see cref="Object"/>, and vice versa.
    /// </summary>
    public class IListToObjectConverter<T> : IValueConverter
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
            // Values pass to the target as they are. Only ConvertBack does any work.
            return pValue;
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
            // A null target value clears the source rather than raising an error.
            if (pValue.IsNull())
                return null;

            // A sequence that is already typed as T is returned as is, without copying.
            IEnumerable<T> ienumT = pValue as IEnumerable<T>;

            if (ienumT.IsNotNull())
                return ienumT;

            // Covariance makes any sequence of a reference type match here. Value-type sequences
            // such as List<int> do not match and fall through to the exception.
            IEnumerable<Object> ienumObject = pValue as IEnumerable<Object>;

            // Builds a new List<T>. Cast throws InvalidCastException if any element is not a T.
            if (ienumObject.IsNotNull())
                return ienumObject.Cast<T>().ToList();

            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "Cannot convert to IEnumerable<{0}>.", typeof(T).Name), pValue.ToString());
        }
        #endregion
    }
}
