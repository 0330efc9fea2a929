using System.Configuration;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action
{
    /// <summary>
    /// Settings store of the action plug-in settings, kept in their own XML file through
    /// ActionPlugInSettingsProvider; the counterpart of the general, journal, lookup and
    /// missed-calls plug-in settings.
    /// </summary>
    public sealed class ActionPlugInSettings : ApplicationSettingsBase
    {
        #region Fields

        /// <summary>
        /// Synchronized, so every caller reaching it through Default shares one thread-safe
        /// instance.
        /// </summary>
        private static ActionPlugInSettings s_DefaultInstance = (ActionPlugInSettings)Synchronized(new ActionPlugInSettings());

        #endregion

        #region Properties

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static ActionPlugInSettings Default
        {
            get { return s_DefaultInstance; }
        }

        /// <summary>
        /// The stored action plug-in settings; null until they were saved once.
        /// </summary>
        [UserScopedSetting]
        [SettingsProvider(typeof(ActionPlugInSettingsProvider))]
        public ActionPlugInSettingList ActionPlugInModelList
        {
            get { return (ActionPlugInSettingList)this["ActionPlugInModelList"]; }
            set { this["ActionPlugInModelList"] = value; }
        }

        #endregion
    }
}
