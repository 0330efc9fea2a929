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

        /// <summary>
        /// While the dialog is shown it follows the view model's IsVisible: showing sets it (the hotkeys are off
        /// meanwhile), hiding clears it, and OK, cancel or discarding the changes clear it to hide the dialog. Only the
        /// shown dialog listens, so the dialogs opened before (hidden, on the same view model) stay hidden.
        /// </summary>
        /// <param name="pSender">This dialog.</param>
        /// <param name="pE">The change of the dialog's visibility.</param>
        private void SettingsDialogIsVisibleChanged(object pSender, DependencyPropertyChangedEventArgs pE)
        {
            SettingsDialogViewModel viewModel = (SettingsDialogViewModel)DataContext;

            if (IsVisible)
            {
                viewModel.IsVisible = true;
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
            else
            {
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                viewModel.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides the dialog when the view model clears IsVisible.
        /// </summary>
        /// <param name="pSender">The settings dialog view model.</param>
        /// <param name="pE">The name of the changed property.</param>
        private void OnViewModelPropertyChanged(object pSender, System.ComponentModel.PropertyChangedEventArgs pE)
        {
            if (pE.PropertyName == "IsVisible" && !((SettingsDialogViewModel)pSender).IsVisible)
            {
                Hide();
            }
        }
    }
}

#pragma warning restore 1591
