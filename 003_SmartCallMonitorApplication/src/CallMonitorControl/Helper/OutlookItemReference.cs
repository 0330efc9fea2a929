/*
 * Holds a serializable reference made of a display name, an entry ID and a store ID, and tells
 * bound UI about each change. Every property setter stores the value and then raises
 * PropertyChanged with that property's name, even when the value is unchanged.
 */
using System;
using System.ComponentModel;
using System.Net.Mail;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    [Serializable]
    public class OutlookItemReference : INotifyPropertyChanged
    {
        String m_Name = String.Empty;
        String m_EntryID = String.Empty;
        String m_StoreID = String.Empty;

        #region INotifyPropertyChanged implemetierung

        // Needed for UI Bindings
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        ///     The Display Name
        /// </summary>
        public String Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        ///     The Entry ID
        /// </summary>
        public String EntryID
        {
            get { return m_EntryID; }
            set
            {
                m_EntryID = value;
                OnPropertyChanged("EntryID");
            }
        }

        /// <summary>
        ///     The Store ID
        /// </summary>
        public String StoreID
        {
            get { return m_StoreID; }
            set
            {
                m_StoreID = value;
                OnPropertyChanged("StoreID");
            }
        }

        /// <summary>
        ///     Raises the PropertyChanged event
        /// </summary>
        protected virtual void OnPropertyChanged(String pPropertyName)
        {
            // raise the property changed event
            PropertyChangedEventHandler lHandler = PropertyChanged;
            // The handler is copied to a local first so the null check and the call use the same
            // delegate; with no subscribers nothing is raised.
            if (lHandler != null) lHandler(this, new PropertyChangedEventArgs(pPropertyName));
        }

        // Needed for Serialization
        public OutlookItemReference()
        {
        }

        /// <summary>
        /// Assigns the fields directly, so no PropertyChanged fires during construction; null
        /// arguments are stored as given, replacing the empty-string defaults.
        /// </summary>
        public OutlookItemReference(String pName, String pEntryID, String pStoreID)
        {
            m_Name = pName;
            m_EntryID = pEntryID;
            m_StoreID = pStoreID;
        }
    }
}
