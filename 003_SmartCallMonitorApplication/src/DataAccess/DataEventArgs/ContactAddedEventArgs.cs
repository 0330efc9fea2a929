using SmartCallMonitorApplication.Models;
using System;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs {
    /// <summary>
    /// Event Arguments used when a Contact is added to the Repository.
    /// </summary>
    public class ContactAddedEventArgs : EventArgs 
    {
        /// <summary>
        /// The constructor which takes in the new Contact that was just added to the Repository.
        /// </summary>
        /// <param name="pNewContact">The new Contact that was just added to the Repository.</param>
        public ContactAddedEventArgs(Contact pNewContact)
        {
            // The reference is stored as given, with no null check, so handlers may receive a null
            // NewContact if the caller passes null.
            NewContact = pNewContact;
        }

        /// <summary>
        /// The new Contact that was just added to the Repository.
        /// </summary>
        public Contact NewContact { get; private set; }
    }
}
