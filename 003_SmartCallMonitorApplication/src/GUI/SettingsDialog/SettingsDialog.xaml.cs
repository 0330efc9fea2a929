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
    public partial class SettingsDialog : DevExpress.Xpf.Core.DXWindow, System.Windows.Markup.IComponentConnector {
        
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
    }
}

#pragma warning restore 1591
