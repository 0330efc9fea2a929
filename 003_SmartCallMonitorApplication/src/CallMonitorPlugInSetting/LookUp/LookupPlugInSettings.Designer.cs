namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class LookupPlugInSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static LookupPlugInSettings defaultInstance = ((LookupPlugInSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new LookupPlugInSettings())));
        
        public LookupPlugInSettings() {
        }
        
        private void SettingChangingEventHandler(object pSender, global::System.Configuration.SettingChangingEventArgs pE) {
        }
        
        private void SettingsSavingEventHandler(object pSender, global::System.ComponentModel.CancelEventArgs pE) {
        }
        
        public static LookupPlugInSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.SettingsProviderAttribute(typeof(LookUpPlugInSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.LookupPlugInSettingList LookupPlugInModelList {
            get {
                return ((global::SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.LookupPlugInSettingList)(this["LookupPlugInModelList"]));
            }
            set {
                this["LookupPlugInModelList"] = value;
            }
        }
    }
}
