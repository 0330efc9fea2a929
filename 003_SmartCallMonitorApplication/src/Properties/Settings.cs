using System.Configuration;
using SmartCallMonitorApplication.Core.Settings;

namespace SmartCallMonitorApplication.Properties
{
    /// <summary>
    /// The program's user settings: window, grid, menu, statistics, hotkey and export dialog
    /// settings, debug mode and the first-run flag. They are kept in SCM_settings.settings in the
    /// settings folder.
    /// </summary>
    [SettingsProvider(typeof(XmlFileAppSettingsProvider))]
    public sealed class Settings : ApplicationSettingsBase
    {
        #region Fields

        /// <summary>
        /// Synchronized, so every caller reaching it through Default shares one thread-safe
        /// instance.
        /// </summary>
        private static Settings s_DefaultInstance = (Settings)Synchronized(new Settings());

        #endregion

        #region Properties

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static Settings Default
        {
            get { return s_DefaultInstance; }
        }

        /// <summary>
        /// Layout, columns and filter of the contact grid; null until the contact list creates it.
        /// </summary>
        [UserScopedSetting]
        public ContactGridSettings ContactGridSettings
        {
            get { return (ContactGridSettings)this["ContactGridSettings"]; }
            set { this["ContactGridSettings"] = value; }
        }

        /// <summary>
        /// Layout, columns and filter of the journal grid; null until the journal creates it.
        /// </summary>
        [UserScopedSetting]
        public JournalGridSettings JournalGridSettings
        {
            get { return (JournalGridSettings)this["JournalGridSettings"]; }
            set { this["JournalGridSettings"] = value; }
        }

        /// <summary>
        /// Position, size and state of the main window; null until the main window creates it.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public MainWindowSettings MainWindowSettings
        {
            get { return (MainWindowSettings)this["MainWindowSettings"]; }
            set { this["MainWindowSettings"] = value; }
        }

        /// <summary>
        /// Content and time range of the statistics; null until the statistics create it.
        /// </summary>
        [UserScopedSetting]
        public StatisticsSettings StatisticsSettings
        {
            get { return (StatisticsSettings)this["StatisticsSettings"]; }
            set { this["StatisticsSettings"] = value; }
        }

        /// <summary>
        /// State of the main menu; null until the main menu creates it.
        /// </summary>
        [UserScopedSetting]
        public MainMenuSettings MainMenuSettings
        {
            get { return (MainMenuSettings)this["MainMenuSettings"]; }
            set { this["MainMenuSettings"] = value; }
        }

        /// <summary>
        /// The global hotkey; null until the hotkey manager creates it.
        /// </summary>
        [UserScopedSetting]
        public HotkeySettings HotkeySettings
        {
            get { return (HotkeySettings)this["HotkeySettings"]; }
            set { this["HotkeySettings"] = value; }
        }

        /// <summary>
        /// Whether the export dialog is shown and which export action was chosen. Never null: the
        /// default is a new ExportDialogSettings (dialog shown, no action).
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [DefaultSettingValue("<ExportDialogSettings />")]
        public ExportDialogSettings ExportDialogSettings
        {
            get { return (ExportDialogSettings)this["ExportDialogSettings"]; }
            set { this["ExportDialogSettings"] = value; }
        }

        /// <summary>
        /// Whether the program runs in debug mode (shown in the window title).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DebugMode
        {
            get { return (bool)this["DebugMode"]; }
            set { this["DebugMode"] = value; }
        }

        /// <summary>
        /// True until the program has run once: old settings, journal and contacts are converted
        /// while it is set. The main window clears it on exit.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SCM_FirstRun
        {
            get { return (bool)this["SCM_FirstRun"]; }
            set { this["SCM_FirstRun"] = value; }
        }

        #endregion
    }
}
