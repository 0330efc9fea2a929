/*
 * Shows a post-export popup that offers to open the exported file or show it in Explorer, with a
 * checkbox to stop asking. The constructor loads every caption from resources and wires the two
 * button actions to OpenFile and OpenFolder. Each button command runs its action and then closes
 * the window passed as the command parameter. The checkbox has no field of its own and mirrors the
 * inverse of the shared ShowSettingsDialog setting; when it is ticked, the chosen action is also
 * stored there.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.Properties;
using Jam.Observables;

namespace SmartCallMonitorApplication.GUI.PopUp
{
    public class TaskDialogViewModel : ObservableObject
    {
        #region Variables

        private string m_Title;
        private string m_DescriptionText;
        private string m_FirstButtonText;
        private string m_SecondButtonText;
        private string m_CheckBoxText;
        private string m_CloseButtonText;

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
                OnPropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Only callers can set this; both actions pass it to Process.Start, so it must be set
        /// before a button command runs.
        /// </summary>
        public string FilePath { private get; set; }

        public string DescriptionText
        {
            get
            {
                return m_DescriptionText;
            }
            set
            {
                m_DescriptionText = value;
                OnPropertyChanged(() => DescriptionText);
            }
        }

        public string FirstButtonText
        {
            get
            {
                return m_FirstButtonText;
            }
            set
            {
                m_FirstButtonText = value;
                OnPropertyChanged(() => FirstButtonText);
            }
        }

        /// <summary>
        /// The constructor sets this to OpenFile, and FirstButtonCommand calls it with no null
        /// check, so assigning null makes that command throw.
        /// </summary>
        public Action FirstButtonAction { get; set; }

        public string SecondButtonText
        {
            get
            {
                return m_SecondButtonText;
            }
            set
            {
                m_SecondButtonText = value;
                OnPropertyChanged(() => SecondButtonText);
            }
        }

        public Action SecondButtonAction { get; set; }

        /// <summary>
        /// Ticked means the dialog should not be shown again, so the getter returns true when
        /// ShowSettingsDialog is false and the setter stores the negation. Each toggle writes
        /// straight to the shared settings, even if the dialog is then closed without choosing a
        /// button.
        /// </summary>
        public bool CheckBoxChecked
        {
            get
            {
                return !Settings.Default.ExportDialogSettings.ShowSettingsDialog;
            }
            set
            {
                Settings.Default.ExportDialogSettings.ShowSettingsDialog = !value;
                OnPropertyChanged(() => CheckBoxChecked);
            }
        }

        public string CheckBoxText
        {
            get
            {
                return m_CheckBoxText;
            }
            set
            {
                m_CheckBoxText = value;
                OnPropertyChanged(() => CheckBoxText);
            }
        }

        public string CloseButtonText
        {
            get
            {
                return m_CloseButtonText;
            }
            set
            {
                m_CloseButtonText = value;
                OnPropertyChanged(() => CloseButtonText);
            }
        }

        #endregion

        #region CTor

        public TaskDialogViewModel()
        {
            Title = Resources.ExportTaskDialogTitle;
            DescriptionText = Resources.ExportTaskDialogDescription;
            FirstButtonText = Resources.ExportTaskDialogFirstButtonText;
            SecondButtonText = Resources.ExportTaskDialogSecondButtonText;
            CheckBoxText = Resources.ExportTaskDialogCheckBoxText;
            CloseButtonText = Resources.ExportTaskDialogCloseButtonText;
            FirstButtonAction = OpenFile;
            SecondButtonAction = OpenFolder;        
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand, and the parameter is
        /// expected to be the hosting DXWindow.
        /// </summary>
        public ICommand CloseCommand => new DelegateCommand<object>(ExecuteCloseCommand);
       
        private void ExecuteCloseCommand(object pObj)
        {
            CloseDialog(pObj);
        }

        public ICommand FirstButtonCommand => new DelegateCommand<object>(obj =>
        {
            // The action runs before the close, so if the action throws, the window stays open.
            FirstButtonAction();
            CloseDialog(obj);
        });

        public ICommand SecondButtonCommand => new DelegateCommand<object>(obj =>
        {
            SecondButtonAction();
            CloseDialog(obj);
        });        

        #endregion
           
        #region methods

        private void OpenFile()
        {
            // The choice is stored only when the checkbox is ticked; otherwise the stored action
            // name is left unchanged.
            if (CheckBoxChecked)
            {
                Settings.Default.ExportDialogSettings.ExportActionName = ExportDialogActions.FirstAction;
            }
            // Process.Start with a bare file path opens the file in its associated application.
            Process.Start(FilePath);
        }

        private void OpenFolder()
        {
            if (CheckBoxChecked)
            {
                Settings.Default.ExportDialogSettings.ExportActionName = ExportDialogActions.SecondAction;
            }        
            // Explorer's /select switch opens the containing folder with the file highlighted; the
            // path is quoted so that one with spaces, such as C:\Out\a b.csv, stays a single
            // argument.
            Process.Start("explorer.exe", $"/select, \"{FilePath}\"");
        }

        private void CloseDialog(object pObj)
        {
            // Any parameter that is not a DXWindow, including null, is ignored, so the command
            // does nothing instead of throwing.
            var window = pObj as DXWindow;
            if (window == null) return;
            window.Close();
        }

        #endregion
    }
}
