using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;

namespace Jam.ExtensionMethods
{
    /// <summary>
    /// Extension methods for any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the object is null.
        /// </summary>
        /// <param name="pObject">The object.</param>
        /// <returns>Whether it is null.</returns>
        public static bool IsNull(this object pObject)
        {
            return pObject == null;
        }

        /// <summary>
        /// True when the object is not null.
        /// </summary>
        /// <param name="pObject">The object.</param>
        /// <returns>Whether it is not null.</returns>
        public static bool IsNotNull(this object pObject)
        {
            return pObject != null;
        }

        /// <summary>
        /// Returns the name of the property read by the expression, e.g. <c>x => x.Text</c> gives "Text".
        /// </summary>
        /// <typeparam name="T">Type of the object.</typeparam>
        /// <typeparam name="TProperty">Type of the property.</typeparam>
        /// <param name="pObject">The object (only its type is used).</param>
        /// <param name="pProperty">The expression.</param>
        /// <returns>The property name.</returns>
        public static string GetPropertyName<T, TProperty>(this T pObject, Expression<Func<T, TProperty>> pProperty)
        {
            return Observables.ObservableObject.GetMemberName(pProperty);
        }

        /// <summary>
        /// Makes a deep copy of a serializable object.
        /// </summary>
        /// <typeparam name="T">Type of the object.</typeparam>
        /// <param name="pObject">The object.</param>
        /// <returns>The copy; null for null.</returns>
        public static T Clone<T>(this T pObject)
        {
            if (ReferenceEquals(pObject, null))
                return default(T);

            BinaryFormatter lFormatter = new BinaryFormatter();

            using (MemoryStream lStream = new MemoryStream())
            {
                lFormatter.Serialize(lStream, pObject);
                lStream.Position = 0;

                return (T)lFormatter.Deserialize(lStream);
            }
        }
    }
}
