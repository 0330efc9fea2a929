using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Jam.Observables;

namespace SmartCallMonitorApplication.Core.ModelBase
{
    /// <summary>
    /// Base of the program's models (calls, lines, contacts and their data). It raises change
    /// notifications and checks the DataAnnotations validation attributes of the derived model.
    /// Models are stored with XmlSerializer, so the class keeps a public parameterless constructor
    /// and no writable public state of its own.
    /// </summary>
    [Serializable]
    public class Model : ObservableObject
    {
        #region Properties

        /// <summary>
        /// True when a public property of the model breaks one of its validation attributes
        /// (Required, Range, RegularExpression, ...). Evaluated anew on every read. The attributes
        /// are checked one by one, because the models' hash codes may depend on the very values
        /// being checked (Contact hashes its Id), so nothing here may put the model in a hash table.
        /// </summary>
        [Browsable(false)]
        public bool HasErrors
        {
            get
            {
                foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    ValidationAttribute[] attributes = (ValidationAttribute[])property.GetCustomAttributes(typeof(ValidationAttribute), true);

                    if (attributes.Length > 0)
                    {
                        object value = property.GetValue(this, null);

                        if (attributes.Any(attribute => !attribute.IsValid(value)))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
