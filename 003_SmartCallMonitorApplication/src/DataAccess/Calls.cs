using System.Configuration;
using SmartCallMonitorApplication.DataAccess.XmlFileProvider;

namespace SmartCallMonitorApplication.DataAccess
{
    /// <summary>
    /// Settings store of the journal. The calls are kept in SCM_journal.xml in the settings
    /// folder.
    /// </summary>
    public sealed class Calls : ApplicationSettingsBase
    {
        #region Fields

        /// <summary>
        /// Synchronized, so every caller reaching it through Default shares one thread-safe
        /// instance.
        /// </summary>
        private static Calls s_DefaultInstance = (Calls)Synchronized(new Calls());

        #endregion

        #region Properties

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static Calls Default
        {
            get { return s_DefaultInstance; }
        }

        /// <summary>
        /// The stored calls; null until calls were saved once.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [SettingsProvider(typeof(XmlFileCallsProvider))]
        public CallList CallListSetting
        {
            get { return (CallList)this["CallListSetting"]; }
            set { this["CallListSetting"] = value; }
        }

        #endregion
    }
}
