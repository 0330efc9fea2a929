#pragma warning disable 1591

namespace SmartCallMonitorApplication.GUI.SettingsDialog {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    using SmartCallMonitorApplication.GUI;
    
    
    /// <summary>
    /// SettingsDialog
    /// </summary>
    public class SettingsDialog : DevExpress.Xpf.Core.DXWindow, System.Windows.Markup.IComponentConnector {
        
        
        #line 8 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialog SettingsDialogWindow;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal System.Windows.Controls.TabControl TabControlNavigation;
        
        #line default
        #line hidden
        
        
        #line 35 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem General;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem Journal;
        
        #line default
        #line hidden
        
        
        #line 37 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem Action;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem LookUp;
        
        #line default
        #line hidden
        
        
        #line 39 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem MissedCalls;
        
        #line default
        #line hidden
        
        
        #line 57 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
        internal System.Windows.Controls.Button OkButton;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public SettingsDialog() {
            this.InitializeComponent();
        }
        
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            SettingsDialogViewModel viewModel;
            base.OnClosing(e);
            viewModel = ((SettingsDialogViewModel)(System.Windows.Application.Current.FindResource("SettingsDialogViewModel")));
            if (((viewModel != null) && !viewModel.SettingPlugInRepository.IsPlugInSettingsChanged)) {
                base.Hide();
            }
            e.Cancel = true;
        }
    
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SmartCallMonitor;component/gui/settingsdialog/settingsdialog.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\..\..\GUI\SettingsDialog\SettingsDialog.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.SettingsDialogWindow = ((SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialog)(target));
            return;
            case 2:
            this.TabControlNavigation = ((System.Windows.Controls.TabControl)(target));
            return;
            case 3:
            this.General = ((SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem)(target));
            return;
            case 4:
            this.Journal = ((SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem)(target));
            return;
            case 5:
            this.Action = ((SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem)(target));
            return;
            case 6:
            this.LookUp = ((SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem)(target));
            return;
            case 7:
            this.MissedCalls = ((SmartCallMonitorApplication.GUI.SettingsDialog.SettingsDialogNavigationItem)(target));
            return;
            case 8:
            this.OkButton = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
