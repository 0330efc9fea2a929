/*
 * Event arguments that carry one ContactAdapter to handlers, set once in the constructor and
 * read-only afterwards.
 */
using SmartCallMonitorApplication.Adapter;
using System;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs
{
    public class ContactRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// The argument is stored unchecked, so null is accepted.
        /// </summary>
        public ContactRemovedEventArgs(ContactAdapter pContactAdapter)
        {
            this.ContactAdapter = pContactAdapter;
        }

        public ContactAdapter ContactAdapter { get; private set; }
    }
}
