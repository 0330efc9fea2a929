/*
 * Backs a settings dialog. It holds the navigation headers, the window title, visibility and the
 * warning-overlay flags, and it turns button and key commands into calls on a
 * SettingPlugInRepository, which tracks pending edits. SettingPlugInRepository has to be assigned
 * before most commands or IsAdvancedSettings are used, because that setter creates the navigation
 * view model and the commands dereference both without null checks. OK and Apply raise
 * SettingsChangeEvent and then end the repository edit. Cancel either reverts and hides or, while
 * edits are pending, shows a confirmation warning whose own commands revert or dismiss. Keyboard
 * hotkeys are switched off while the dialog is visible.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Jam.Observables;
using Jam.UI.Commands;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.GUI.MainWindow;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.GUI.SettingsDialog
{
    internal class SettingsDialogViewModel : ObservableObject
    {
        /// <summary>
        /// Signature used by SettingsChangeEvent, which is raised with this view model as sender
        /// and an empty EventArgs.
        /// </summary>
        public delegate void SettingsChangeEventDelegate(object pSender, EventArgs pE);

        private string m_GeneralNavigationItemHeader;
        private string m_ActionNavigationItemHeader;
        private string m_JournalNavigationItemHeader;
        private string m_LookUpNavigationItemHeader;
        private string m_MissedCallsNavigationItemHeader;
        private bool m_IsVisible;
        private bool m_IsAdvancedSettings;
        private SettingPlugInRepository m_SettingPlugInRepository;
        private ICommand m_ShowSettingsDialogCommand;
        private ICommand m_CancelButtonCommand;
        /// <summary>
        /// Set by WarningDialogEscapeButtonCommand. The next ExecuteHideSettingsDialogCommand call
        /// only clears it and returns, so that one hide request neither closes the dialog nor shows
        /// a warning.
        /// </summary>
        private bool m_CancelEscapeButton;
        private ICommand m_OkButtonCommand;
        private ICommand m_ApplyButtonCommand;
        private bool m_IsLoadSettingsWarningVisible;
        private bool m_IsCancelWarningVisible;
        private ICommand m_CancelSettingsCommand;
        private ICommand m_WarningDialogCancelButtonCommand;
        private ICommand m_WarningDialogEscapeButtonCommand;
        private ICommand m_ShowLoadSettingsWarningCommand;
        private ICommand m_LoadDefaultSettingsCommand;

        /// <summary>
        /// Public delegate field invoked after the repository loads defaults. The
        /// SettingPlugInRepository setter subscribes each navigation view model it creates, and
        /// nothing unsubscribes earlier ones.
        /// </summary>
        public Action DefaultSettingsLoaded;

        /// <summary>
        /// Has no backing field, so the IsAdvancedSettings setter raises the change notification
        /// for this title too.
        /// </summary>
        public string ThisTitle
        {
            get
            {
                if (IsAdvancedSettings)
                {
                    return SettingsResources.SettingsDialogl_ThisTitle_Settings___AdvancedSettings__;
                }
                return SettingsResources.SettingsDialog_ThisTitle_Settings;
            }
        }

        public string GeneralNavigationItemHeader
        {
            get { return m_GeneralNavigationItemHeader; }
            set
            {
                if (m_GeneralNavigationItemHeader != value)
                {
                    m_GeneralNavigationItemHeader = value;
                    OnPropertyChanged(() => GeneralNavigationItemHeader);
                }
            }
        }

        public string ActionNavigationItemHeader
        {
            get { return m_ActionNavigationItemHeader; }
            set
            {
                if (m_ActionNavigationItemHeader != value)
                {
                    m_ActionNavigationItemHeader = value;
                    OnPropertyChanged(() => ActionNavigationItemHeader);
                }
            }
        }

        public string JournalNavigationItemHeader
        {
            get { return m_JournalNavigationItemHeader; }
            set
            {
                if (m_JournalNavigationItemHeader != value)
                {
                    m_JournalNavigationItemHeader = value;
                    OnPropertyChanged(() => JournalNavigationItemHeader);
                }
            }
        }

        public string LookUpNavigationItemHeader
        {
            get { return m_LookUpNavigationItemHeader; }
            set
            {
                if (m_LookUpNavigationItemHeader != value)
                {
                    m_LookUpNavigationItemHeader = value;
                    OnPropertyChanged(() => LookUpNavigationItemHeader);
                }
            }
        }

        public string MissedCallsNavigationItemHeader
        {
            get { return m_MissedCallsNavigationItemHeader; }
            set
            {
                if (m_MissedCallsNavigationItemHeader != value)
                {
                    m_MissedCallsNavigationItemHeader = value;
                    OnPropertyChanged(() => MissedCallsNavigationItemHeader);
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, it raises a notification and reasserts the hotkey state even
        /// when the value is unchanged. Hotkeys stay enabled exactly while the dialog is hidden.
        /// </summary>
        public bool IsVisible
        {
            get { return m_IsVisible; }
            set
            {
                m_IsVisible = value;

                HotkeyManager.Instance.HotkeyEnabled = !m_IsVisible;

                OnPropertyChanged(() => IsVisible);
            }
        }

        public bool IsAdvancedSettings
        {
            get { return m_IsAdvancedSettings; }
            set
            {
                // Returning early on an equal value avoids pushing the same flag to the navigation
                // view model and firing two redundant notifications.
                if (m_IsAdvancedSettings == value) return;

                m_IsAdvancedSettings = value;
                // Throws if the repository was never assigned, because only that setter creates
                // the navigation view model.
                SettingsDialogNavigationItemViewModel.IsAdvancedSettings = value;

                OnPropertyChanged(() => IsAdvancedSettings);
                OnPropertyChanged(() => ThisTitle);
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification. The constructor sets them to 800 by
        /// 600.
        /// </summary>
        public double WindowWidth { get; set; }
        public double WindowHeight { get; set; }

        public SettingsDialogNavigationItemViewModel SettingsDialogNavigationItemViewModel { get; private set; }

        public SettingPlugInRepository SettingPlugInRepository
        {
            get { return m_SettingPlugInRepository; }
            set
            {
                m_SettingPlugInRepository = value;

                // Every assignment replaces the navigation view model with a new instance bound to
                // the same repository. The property raises no change notification.
                SettingsDialogNavigationItemViewModel = new SettingsDialogNavigationItemViewModel
                {
                    SettingPlugInRepository = SettingPlugInRepository
                };

                // Adds a subscription on every assignment. A second assignment leaves the earlier
                // navigation view model subscribed, so both are invoked after defaults load.
                DefaultSettingsLoaded += SettingsDialogNavigationItemViewModel.OnDefaultSettingsLoaded;
            }
        }

        public SettingsDialogViewModel()
        {
            WindowWidth = 800;
            WindowHeight = 600;

            GeneralNavigationItemHeader = SettingsResources.SettingsDialogViewModel_NavigationItemHeaderGeneral;
            ActionNavigationItemHeader = SettingsResources.SettingsDialogViewModel_NavigationItemHeaderAction;
            LookUpNavigationItemHeader = SettingsResources.SettingsDialogViewModel_NavigationItemHeaderLookUp;
            JournalNavigationItemHeader = SettingsResources.SettingsDialogViewModel_NavigationItemHeaderJournal;
            MissedCallsNavigationItemHeader = SettingsResources.SettingsDialogViewModel_NavigationItemHeaderMissedCalls;

            MainWindowViewModel mainWindowViewModel = Application.Current.FindResource("MainWindowViewModel") as MainWindowViewModel;
        }

        public event SettingsChangeEventDelegate SettingsChangeEvent;

        public ICommand ShowSettingsDialogCommand
        {
            get
            {
                // Created lazily once and cached, so every binding receives the same command
                // instance.
                return m_ShowSettingsDialogCommand ?? (m_ShowSettingsDialogCommand = new DelegateCommand(p =>
                {
                    ExecuteShowSettingsDialogCommand();
                }));
            }
        }

        private void ExecuteShowSettingsDialogCommand()
        {
            // Showing an already visible dialog does nothing.
            if (!IsVisible)
            {
                // Remembers the current selection so that it can be restored after the temporary
                // switch below.
                CallMonitorPlugInSettingViewModelBase plugInSettingsItemViewModel = SettingsDialogNavigationItemViewModel.SelectedListItem;

                if (plugInSettingsItemViewModel != null)
                {
                    // Index 1 requires CallList to hold at least two entries. Moving the selection
                    // there and back makes the original item be assigned again as a changed value,
                    // unless the original already is CallList[1].
                    CallMonitorPlugInSettingViewModelBase settingsDialogCallListPlugInSettingViewModel = SettingsDialogNavigationItemViewModel.CallList[1];

                    SettingsDialogNavigationItemViewModel.SelectedListItem = settingsDialogCallListPlugInSettingViewModel;
                    SettingsDialogNavigationItemViewModel.SelectedListItem = plugInSettingsItemViewModel;
                }

                IsVisible = true;
            }
        }


        public ICommand CancelButtonCommand
        {
            get
            {
                return m_CancelButtonCommand ?? (m_CancelButtonCommand = new DelegateCommand(p =>
                {
                    ExecuteHideSettingsDialogCommand();
                }));
            }
        }

        /// <summary>
        /// Has three outcomes. First, a pending escape flag consumes the call. Second, with unsaved
        /// changes it shows the cancel warning and leaves the dialog open; CancelSettingsCommand
        /// then reverts and closes. Third, with no changes it cancels the edit and hides the
        /// dialog.
        /// </summary>
        public void ExecuteHideSettingsDialogCommand()
        {
            if (m_CancelEscapeButton)
            {
                m_CancelEscapeButton = false;
                return;
            }

            if (SettingPlugInRepository.IsPlugInSettingsChanged)
            {
                IsCancelWarningVisible = true;
                return;
            }

            SettingPlugInRepository.CancelEditPlugInSettings();

            IsVisible = false;
        }

        public ICommand OkButtonCommand
        {
            get
            {
                return m_OkButtonCommand ?? (m_OkButtonCommand = new DelegateCommand(p =>
                {
                    ExecuteOkButtonCommand();
                }));
            }
        }

        /// <summary>
        /// Handlers of SettingsChangeEvent run before EndEditPlugInSettings, and the dialog is
        /// hidden only after both.
        /// </summary>
        private void ExecuteOkButtonCommand()
        {
            ExecuteThrowOnSettingsChangeEventCommand();
            IsVisible = false;
        }

        public ICommand ApplyButtonCommand
        {
            get
            {
                return m_ApplyButtonCommand ?? (m_ApplyButtonCommand = new DelegateCommand(p =>
                {
                    ExecuteThrowOnSettingsChangeEventCommand();
                },
                p =>
                {
                    return CanExecuteApplyCommand();
                }));
            }
        }

        private bool CanExecuteApplyCommand()
        {
            return SettingPlugInRepository.IsPlugInSettingsChanged;
        }

        /// <summary>
        /// With no subscribers the event is skipped, but EndEditPlugInSettings is still called, so
        /// Apply and OK always end the repository edit.
        /// </summary>
        public void ExecuteThrowOnSettingsChangeEventCommand()
        {
            if (SettingsChangeEvent != null)
            {
                SettingsChangeEvent(this, new EventArgs());
            }

            SettingPlugInRepository.EndEditPlugInSettings();
        }


        public bool IsLoadSettingsWarningVisible
        {
            get { return m_IsLoadSettingsWarningVisible; }
            set
            {
                if (m_IsLoadSettingsWarningVisible != value)
                {
                    m_IsLoadSettingsWarningVisible = value;
                    OnPropertyChanged(() => IsLoadSettingsWarningVisible);
                }
            }
        }

        /// <summary>
        /// Raises its notification even when the value is unchanged, unlike
        /// IsLoadSettingsWarningVisible.
        /// </summary>
        public bool IsCancelWarningVisible
        {
            get { return m_IsCancelWarningVisible; }
            set
            {
                m_IsCancelWarningVisible = value;
                OnPropertyChanged(() => IsCancelWarningVisible);
            }
        }

        public ICommand CancelSettingsCommand
        {
            get
            {
                return m_CancelSettingsCommand ?? (m_CancelSettingsCommand = new DelegateCommand(p =>
                {
                    ExecuteCancelSettings();
                }));
            }
        }

        /// <summary>
        /// Confirmed discard from the cancel warning. It reverts pending edits, closes the dialog
        /// and hides the warning.
        /// </summary>
        private void ExecuteCancelSettings()
        {
            SettingPlugInRepository.CancelEditPlugInSettings();
            IsVisible = false;
            IsCancelWarningVisible = false;
        }

        public ICommand WarningDialogCancelButtonCommand
        {
            get
            {
                return m_WarningDialogCancelButtonCommand ?? (m_WarningDialogCancelButtonCommand = new DelegateCommand(p =>
                {
                    ExecuteShowWarningDialogCancelButtonCommand();
                }));
            }
        }

        /// <summary>
        /// Hides both warning overlays and leaves the dialog, and any pending edits, as they are.
        /// </summary>
        private void ExecuteShowWarningDialogCancelButtonCommand()
        {
            IsLoadSettingsWarningVisible = false;
            IsCancelWarningVisible = false;
        }

        public ICommand WarningDialogEscapeButtonCommand
        {
            get
            {
                // Uses the parameterless DelegateCommand overload. The flag is set after the
                // warnings are hidden, so the next hide request is swallowed once.
                return m_WarningDialogEscapeButtonCommand ?? (m_WarningDialogEscapeButtonCommand = new DelegateCommand(() =>
                {
                    ExecuteShowWarningDialogCancelButtonCommand();
                    m_CancelEscapeButton = true;
                }));
            }
        }

        public ICommand ShowLoadSettingsWarningCommand
        {
            get
            {
                return m_ShowLoadSettingsWarningCommand ?? (m_ShowLoadSettingsWarningCommand = new DelegateCommand(p =>
                {
                    ExecuteShowLoadSettingsWarning();
                }));
            }
        }

        /// <summary>
        /// Only shows the confirmation overlay. LoadDefaultSettingsCommand performs the actual
        /// load.
        /// </summary>
        private void ExecuteShowLoadSettingsWarning()
        {
            IsLoadSettingsWarningVisible = true;
        }

        public ICommand LoadDefaultSettingsCommand
        {
            get
            {
                return m_LoadDefaultSettingsCommand ?? (m_LoadDefaultSettingsCommand = new DelegateCommand(p =>
                {
                    ExecuteLoadDefaultSettings();
                }));
            }
        }

        /// <summary>
        /// The repository loads defaults first, so subscribers such as the navigation view model
        /// see the new values when notified. The warning is hidden last.
        /// </summary>
        private void ExecuteLoadDefaultSettings()
        {
            SettingPlugInRepository.LoadDefaultSettings();
            if (DefaultSettingsLoaded != null)
            {
                DefaultSettingsLoaded();
            }

            IsLoadSettingsWarningVisible = false;
        }
    }
}
