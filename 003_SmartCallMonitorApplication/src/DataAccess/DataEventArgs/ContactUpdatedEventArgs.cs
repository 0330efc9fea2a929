using SmartCallMonitorApplication.Models;
using System;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs {
    /// <summary>
    /// Event Arguments used when a Contact is updated in the Repository.
    /// </summary>
    public class ContactUpdatedEventArgs : EventArgs 
    {
        /// <summary>
        /// The Contact that was just updated in the Repository.
        /// </summary>
        public Contact UpdatedContact;

        /// <summary>
        /// UpdatedContact is a public field, so any handler can replace it after the event is
        /// raised.
        /// </summary>
        public ContactUpdatedEventArgs(Contact pContact)
        {
            UpdatedContact = pContact;
        }
    }
}
