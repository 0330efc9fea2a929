namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class GeneralPlugInSettings : global::System.Configuration.ApplicationSettingsBase
    {
        public GeneralPlugInSettings() { }

        private void SettingChangingEventHandler(object pSender, global::System.Configuration.SettingChangingEventArgs pE)
        { }

        private void SettingsSavingEventHandler(object pSender, global::System.ComponentModel.CancelEventArgs pE)
        { }

        private static GeneralPlugInSettings defaultInstance = ((GeneralPlugInSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new GeneralPlugInSettings())));

        public static GeneralPlugInSettings Default { get { return defaultInstance; } }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(GeneralPlugInSettingsProvider))]
        public GeneralPlugInSettingList GeneralPlugInModelList
        {
            get { return ((GeneralPlugInSettingList)(this["GeneralPlugInModelList"])); }
            set { this["GeneralPlugInModelList"] = (GeneralPlugInSettingList)value; }
        }
    }
}
