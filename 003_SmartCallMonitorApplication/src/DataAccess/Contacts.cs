using System.Configuration;
using SmartCallMonitorApplication.DataAccess.XmlFileProvider;

namespace SmartCallMonitorApplication.DataAccess
{
    /// <summary>
    /// Settings store of the contacts. The contacts are kept in SCM_contacts.xml in the settings
    /// folder.
    /// </summary>
    public sealed class Contacts : ApplicationSettingsBase
    {
        #region Fields

        /// <summary>
        /// Synchronized, so every caller reaching it through Default shares one thread-safe
        /// instance.
        /// </summary>
        private static Contacts s_DefaultInstance = (Contacts)Synchronized(new Contacts());

        #endregion

        #region Properties

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static Contacts Default
        {
            get { return s_DefaultInstance; }
        }

        /// <summary>
        /// The stored contacts; null until contacts were saved once.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [SettingsProvider(typeof(XmlFileContactsProvider))]
        public ContactList ContactListSetting
        {
            get { return (ContactList)this["ContactListSetting"]; }
            set { this["ContactListSetting"] = value; }
        }

        #endregion
    }
}
