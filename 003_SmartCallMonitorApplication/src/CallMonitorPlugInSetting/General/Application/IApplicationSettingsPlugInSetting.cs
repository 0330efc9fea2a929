/*
 * General application settings: per-user flags for starting monitoring at launch, running in the
 * system tray and showing the splash screen, plus a test call number kept as a string.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application
{
    using System.Configuration;

    public interface IApplicationSettingsPlugInSetting : IGeneralPlugInSettingBase
    {
        #region Base properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Main_StartMonitoringOnStartup { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Main_RunInSystemTray { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Main_ShowSplashScreenOnStartup { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string TestCallNumberString { get; set; }

        #endregion

        /// <summary>
        /// This property and the next have no UserScopedSetting attribute, unlike the members in
        /// the region above.
        /// </summary>
        bool ShowMissedCallsDialog { get; set; }

        bool ShowTapiInitFailedDialog { get; set; }
    }
}
