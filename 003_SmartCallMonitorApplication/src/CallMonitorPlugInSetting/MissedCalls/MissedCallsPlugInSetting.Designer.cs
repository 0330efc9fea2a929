namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class MissedCallsPlugInSetting : global::System.Configuration.ApplicationSettingsBase {
        
        private static MissedCallsPlugInSetting defaultInstance = ((MissedCallsPlugInSetting)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MissedCallsPlugInSetting())));
        
        public MissedCallsPlugInSetting() {
        }
        
        private void SettingChangingEventHandler(object pSender, global::System.Configuration.SettingChangingEventArgs pE) {
        }
        
        private void SettingsSavingEventHandler(object pSender, global::System.ComponentModel.CancelEventArgs pE) {
        }
        
        public static MissedCallsPlugInSetting Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(MissedCallsPlugInSettingsProvider))]
        public global::SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.MissedCallsPlugInSettingList MissedCallsPlugInModelList {
            get {
                return ((global::SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.MissedCallsPlugInSettingList)(this["MissedCallsPlugInModelList"]));
            }
            set {
                this["MissedCallsPlugInModelList"] = value;
            }
        }
    }
}
