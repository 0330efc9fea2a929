/*
 * Holds the Outlook contact search settings: a folder name with its own on flag and a flag for
 * searching all folders. Each setter stores the value and then calls OnPropertyChanged.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using Jam.UI;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts
{
    [XmlType( "OutlookContactsPlugInSettingModel" )]
    public class OutlookContactsPlugInSettingModel : LookUpPlugInSettingModelBase, IOutlookContactsPlugInSetting
    {
        /// <summary>
        /// The folder text is stored and serialized whether or not
        /// CallerLookUp_SearchForContactsInFolder_Enabled is true.
        /// </summary>
        private string m_CallerLookUp_SearchForContactsInFolder;
        private bool m_CallerLookUp_SearchForContactsInFolder_Enabled;
        /// <summary>
        /// Independent of the folder flag; both flags can be true at once, since nothing in this
        /// class clears one when the other is set.
        /// </summary>
        private bool m_CallerLookUp_SearchInAllOutlookFolder_Enabled;

        /// <summary>
        /// a folder where to search a corresponding contact
        /// </summary>
        public string CallerLookUp_SearchForContactsInFolder
        {
            get
            {
                return m_CallerLookUp_SearchForContactsInFolder;
            }
            set
            {
                m_CallerLookUp_SearchForContactsInFolder = value;
                // Notifies after storing the value, for user edits and XmlSerializer loads alike.
                OnPropertyChanged( () => this.CallerLookUp_SearchForContactsInFolder );
            }
        }

        public bool CallerLookUp_SearchForContactsInFolder_Enabled
        {
            get
            {
                return m_CallerLookUp_SearchForContactsInFolder_Enabled;
            }
            set
            {
                m_CallerLookUp_SearchForContactsInFolder_Enabled = value;
                OnPropertyChanged( () => this.CallerLookUp_SearchForContactsInFolder_Enabled );
            }
        }

        /// <summary>
        /// Settings for option "search all outlook folder"
        /// </summary>
        public bool CallerLookUp_SearchInAllOutlookFolder_Enabled
        {
            get
            {
                return m_CallerLookUp_SearchInAllOutlookFolder_Enabled;
            }
            set
            {
                m_CallerLookUp_SearchInAllOutlookFolder_Enabled = value;
                OnPropertyChanged( () => this.CallerLookUp_SearchInAllOutlookFolder_Enabled );
            }
        }
    }
}
