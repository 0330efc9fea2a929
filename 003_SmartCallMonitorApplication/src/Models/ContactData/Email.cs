using System;
using SmartCallMonitorApplication.Core.ModelBase;

namespace SmartCallMonitorApplication.Models.ContactData
{
    /// <summary>
    /// One e-mail address of a contact.
    /// </summary>
    [Serializable]
    public class Email : Model
    {
        #region Properties

        /// <summary>
        /// The e-mail address.
        /// </summary>
        public string Address { get; set; }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Returns the address, so lists of e-mails read as text.
        /// </summary>
        public override string ToString()
        {
            return Address;
        }

        #endregion
    }
}
