namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class JournalPlugInSettings : global::System.Configuration.ApplicationSettingsBase
    {
        public JournalPlugInSettings() { }

        private void SettingChangingEventHandler(object pSender, global::System.Configuration.SettingChangingEventArgs pE)
        { }

        private void SettingsSavingEventHandler(object pSender, global::System.ComponentModel.CancelEventArgs pE)
        { }

        private static JournalPlugInSettings defaultInstance = ((JournalPlugInSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new JournalPlugInSettings())));

        public static JournalPlugInSettings Default { get { return defaultInstance; } }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(JournalPlugInSettingsProvider))]
        public JournalPlugInSettingList JournalPlugInModelList
        {
            get { return ((JournalPlugInSettingList)(this["JournalPlugInModelList"])); }
            set { this["JournalPlugInModelList"] = (JournalPlugInSettingList)value; }
        }
    }
}
