using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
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
        /// (Required, Range, RegularExpression, ...). Evaluated anew on every read.
        /// </summary>
        [Browsable(false)]
        public bool HasErrors
        {
            get
            {
                List<ValidationResult> results = new List<ValidationResult>();

                return !Validator.TryValidateObject(this, new ValidationContext(this, null, null), results, true);
            }
        }

        #endregion
    }
}
