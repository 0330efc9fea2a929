/*
 * Backs the application settings page. Its boolean options read from and write through to the
 * ApplicationSettingsPlugInSettingModel held in m_Model, and they raise change notifications for
 * the view. It also records a global hotkey from raw key and mouse events and sends a test call
 * into the monitor's queue. A hotkey capture runs in this order: a mouse down clears the pressed
 * keys and unregisters the current hotkey, each key down adds a key name and shows the combination
 * so far, and the first key up tries to register the combination and then shows whatever hotkey is
 * registered.
 */
#region Using

using System.Collections.Generic;
using System.Windows.Input;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.GUI.LogWindow;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Properties;

#endregion

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application
{
    public class ApplicationSettingsPlugInSettingViewModel : GeneralPlugInSettingViewModelBase,
                                                             IApplicationSettingsPlugInSetting
    {
        #region Member

        /// <summary>
        /// Holds the distinct key names pressed during the current capture. The Contains check on
        /// key down keeps auto-repeated key-down events from adding the same key twice, so the
        /// count is the number of different keys held.
        /// </summary>
        private readonly List<string> m_PressedkeyList = new List<string>();
        /// <summary>
        /// Cached display text for the hotkey. A null or empty value is never returned, because the
        /// getter reloads it from the stored hotkey settings.
        /// </summary>
        private string m_HotkeyAsText;
        private ICommand m_KeyDownCommand;
        private ICommand m_KeyUpCommand;
        private ICommand m_MouseDownCommand;
        private ICommand m_TestButtonClickedCommand;
        /// <summary>
        /// Starts true and is afterwards driven by the manager's MonitoringBusyChanged event, which
        /// is subscribed in the constructor.
        /// </summary>
        private bool m_IsChangeMonitoringEnabled = true;

        #endregion

        #region Constructors

        public ApplicationSettingsPlugInSettingViewModel(string pListDescription, ApplicationSettingsPlugInSettingModel pModel) : base(pListDescription, pModel)
        {
            // While the monitor reports busy, the monitoring switch is disabled in the view. It is
            // enabled again when the busy state ends.
            CallMonitorManager.Instance.MonitoringBusyChanged += isBusy => { IsChangeMonitoringEnabled = !isBusy; };
        }

        /// <summary>
        /// Uses the resource description as the list text, then runs the main constructor, so the
        /// busy-state subscription is set up here as well.
        /// </summary>
        public ApplicationSettingsPlugInSettingViewModel(ApplicationSettingsPlugInSettingModel pModel)
            : this(SettingsResources.ApplicationSettingsPlugInSetting_ClassDescription, pModel)
        {
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Hides the activate control and enables the whole page according to
        /// OutlookHelper.IsAvailable.
        /// </summary>
        protected override void LoadData()
        {
            ActivateControlVisablity = false;
            IsPlugInSettingEnabled = OutlookHelper.IsAvailable;
        }

        #endregion

        #region Interface Properties

        public IApplicationSettingsPlugInSetting PlugInsInterfaceType { get; set; }

        #endregion

        #region Properties

        public string HotkeyAsText
        {
            get
            {
                // An empty value, such as the one set by a mouse down, makes the getter fall back
                // to the gesture string stored in the settings.
                if (string.IsNullOrEmpty(m_HotkeyAsText))
                {
                    m_HotkeyAsText = Settings.Default.HotkeySettings.RegisteredHotkey.KeyGestureString;
                }

                return m_HotkeyAsText;
            }
            set
            {
                m_HotkeyAsText = value;

                OnPropertyChanged(() => HotkeyAsText);
            }
        }

        /// <summary>
        /// The getter reads the application settings, not the model. The setter writes the model
        /// when the value differs and always writes the settings, so both stay in step.
        /// </summary>
        public bool ShowExportDialog
        {
            get { return Settings.Default.ExportDialogSettings.ShowSettingsDialog; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).ShowExportDialog != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).ShowExportDialog = value;
                }

                //Properties
                Settings.Default.ExportDialogSettings.ShowSettingsDialog = value;
                OnPropertyChanged(() => ShowExportDialog);
            }
        }

        public bool ShowMissedCallsDialog
        {
            // The setter compares against this getter, which reads the model, so the model is only
            // written on a real change, while the notification is raised every time.
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).ShowMissedCallsDialog; }
            set
            {
                //Plugin
                if (value != ShowMissedCallsDialog)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).ShowMissedCallsDialog = value;
                }

                //GUI
                OnPropertyChanged(() => ShowMissedCallsDialog);
            }
        }

        public bool ShowTapiInitFailedDialog
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).ShowTapiInitFailedDialog; }
            set
            {
                //Plugin
                if (value != ShowTapiInitFailedDialog)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).ShowTapiInitFailedDialog = value;
                }

                //GUI
                OnPropertyChanged(() => ShowTapiInitFailedDialog);
            }
        }

        #endregion

        #region Commands

        #region KeyDown

        public ICommand KeyDownCommand
        {
            // Built once on first access, and the same command instance is returned afterwards.
            get { return m_KeyDownCommand ?? (m_KeyDownCommand = new DelegateCommand(ExecuteKeyDownCommand)); }
        }

        #endregion

        #region KeyUp

        public ICommand KeyUpCommand
        {
            get { return m_KeyUpCommand ?? (m_KeyUpCommand = new DelegateCommand(ExecuteKeyUpCommand)); }
        }

        #endregion

        #region MouseDown

        public ICommand MouseDownCommand
        {
            get { return m_MouseDownCommand ?? (m_MouseDownCommand = new DelegateCommand(ExecuteMouseDownCommand)); }
        }

        #endregion

        #endregion

        #region Private Methods

        #region KeyDown

        /// <summary>
        /// Expects pObj to be a WPF KeyEventArgs, and the cast throws for anything else. When Alt
        /// is involved, WPF reports Key.System and puts the real key in SystemKey, so that branch
        /// reads SystemKey to get a usable name.
        /// </summary>
        private void ExecuteKeyDownCommand(object pObj)
        {
            string modkey;

            if (((System.Windows.Input.KeyEventArgs)pObj).Key == Key.System)
            {
                var key = ((System.Windows.Input.KeyEventArgs)pObj).SystemKey;
                modkey = HotkeyManager.TrimGestureString(key.ToString());
            }
            else
            {
                var key = ((System.Windows.Input.KeyEventArgs)pObj).Key;
                modkey = HotkeyManager.TrimGestureString(key.ToString());
            }

            if (!m_PressedkeyList.Contains(modkey))
            {
                m_PressedkeyList.Add(modkey);
            }

            // The text box shows the growing combination on every key down, before anything is
            // registered.
            HotkeyAsText = HotkeyManager.ConvertToGestureString(m_PressedkeyList);
        }

        #endregion

        #region KeyUp

        /// <summary>
        /// Runs on the first key release. A hotkey is registered only if more than two distinct
        /// keys were held and the gesture string has at least two modifiers. For example, two
        /// modifiers plus one letter gives a count of 3 and two modifiers, so it is registered. A
        /// single modifier plus a letter gives a count of 2 and is ignored.
        /// </summary>
        private void ExecuteKeyUpCommand(object pObj)
        {
            string hotkeyString;

            if (m_PressedkeyList.Count > 2)
            {
                hotkeyString = HotkeyManager.ConvertToGestureString(m_PressedkeyList);

                //Mindestens zwei Modifierkeys erlaubt
                if (HotkeyManager.GetModifierCount(hotkeyString) >= 2)
                {
                    HotkeyManager.Instance.RegisterHotkey(hotkeyString);
                }
            }

            // The list is cleared whether or not registration happened, so releasing any key ends
            // the capture.
            m_PressedkeyList.Clear();

            // Shows the hotkey the manager now holds. That is the new one if registration
            // happened, otherwise whatever was registered before.
            HotkeyAsText = HotkeyManager.Instance.RegisteredHotkey.KeyGestureString;
        }

        #endregion

        #region MouseDown

        /// <summary>
        /// Clicking the field starts a fresh capture. The current hotkey is unregistered first, so
        /// it does not fire while a new one is being typed.
        /// </summary>
        private void ExecuteMouseDownCommand(object pObj)
        {
            m_PressedkeyList.Clear();

            HotkeyManager.Instance.UnregisterCurrentHotkey();

            HotkeyAsText = string.Empty;
        }

        #endregion

        #endregion

        /// <summary>
        /// Same pattern as the other model-backed options: the model is written only when the value
        /// changes, but the notification is always raised.
        /// </summary>
        public bool Main_StartMonitoringOnStartup
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).Main_StartMonitoringOnStartup; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).Main_StartMonitoringOnStartup != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).Main_StartMonitoringOnStartup = value;
                }

                OnPropertyChanged(() => Main_StartMonitoringOnStartup);
            }
        }


        public bool Main_RunInSystemTray
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).Main_RunInSystemTray; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).Main_RunInSystemTray != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).Main_RunInSystemTray = value;
                }

                OnPropertyChanged(() => Main_RunInSystemTray);
            }
        }

        public bool Main_ShowSplashScreenOnStartup
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).Main_ShowSplashScreenOnStartup; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).Main_ShowSplashScreenOnStartup != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).Main_ShowSplashScreenOnStartup = value;
                }

                OnPropertyChanged(() => Main_ShowSplashScreenOnStartup);
            }
        }

        public bool UpdateOlContactsOnAppStart
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).UpdateOlContactsOnAppStart; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).UpdateOlContactsOnAppStart != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).UpdateOlContactsOnAppStart = value;
                }
                OnPropertyChanged(() => UpdateOlContactsOnAppStart);
            }
        }

        public bool UpdateOlContactsOnOlItemChange
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).UpdateOlContactsOnOlItemChange; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).UpdateOlContactsOnOlItemChange != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).UpdateOlContactsOnOlItemChange = value;
                }
                OnPropertyChanged(() => UpdateOlContactsOnOlItemChange);
            }
        }

        public bool AutomaticUpdateCheck
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).AutomaticUpdateCheck; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).AutomaticUpdateCheck != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).AutomaticUpdateCheck = value;
                }
                OnPropertyChanged(() => AutomaticUpdateCheck);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a value set after binding is not
        /// pushed to the view.
        /// </summary>
        public bool AutomaticUpdateCheckVisible { get; set; }

        /// <summary>
        /// Unlike the other options, the setter writes the model without comparing to the current
        /// value first.
        /// </summary>
        public bool IsMonitoringActive
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).IsMonitoringActive; }
            set
            {
                //Plugin
                ((ApplicationSettingsPlugInSettingModel)m_Model).IsMonitoringActive = value;

                OnPropertyChanged(() => IsMonitoringActive);
            }
        }


        /// <summary>
        /// Bound to the enabled state of the monitoring switch, and updated from the busy event
        /// subscribed in the constructor.
        /// </summary>
        public bool IsChangeMonitoringEnabled
        {
            get { return m_IsChangeMonitoringEnabled; }
            set
            {
                m_IsChangeMonitoringEnabled = value;
                OnPropertyChanged(() => IsChangeMonitoringEnabled);
            }
        }


        #region TestButtonPanel

        public string TestCallNumberString
        {
            get { return ((ApplicationSettingsPlugInSettingModel)m_Model).TestCallNumberString; }
            set
            {
                //Plugin
                if (((ApplicationSettingsPlugInSettingModel)m_Model).TestCallNumberString != value)
                {
                    ((ApplicationSettingsPlugInSettingModel)m_Model).TestCallNumberString = value;
                }
                
                OnPropertyChanged(() => TestCallNumberString);
            }
        }

        public ICommand TestButtonClickedCommand
        {
            get
            {
                // The command parameter is ignored, and the test number is read from the property
                // when the command runs.
                return m_TestButtonClickedCommand ?? (m_TestButtonClickedCommand = new DelegateCommand(p => ExecuteTestButtonClickedCommand()));
            }
        }

        /// <summary>
        /// Builds a call that ends as soon as it starts and passes it to the monitor control's
        /// queue, as any real call would be. The number is not validated here, so that depends on
        /// IsValid or the indexer having been checked by the view.
        /// </summary>
        private void ExecuteTestButtonClickedCommand()
        {
            // The nested initializer sets properties on the CallInfo object that Call already
            // holds and does not create a new one, so Call must create CallInfo itself or this
            // line throws a NullReferenceException.
            var testCall = new Call {CallInfo = {CalledNumber = TestCallNumberString, StartTime = System.DateTime.Now}};

            testCall.CallInfo.EndTime = System.DateTime.Now;
            testCall.CallInfo.Type = CallInfo.CallType.Test;
            // A line id of -1 and the line name "TEST" together with CallType.Test mark the call
            // as synthetic for downstream processing.
            testCall.CallInfo.CallingLinePermanentId = -1;
            testCall.CallInfo.LineName = "TEST";
            testCall.CallInfo.Status = CallInfo.CallStatus.Unknown;

            CallMonitorManager.Instance.MonitorControl.QueueProcessCall(testCall);
        }

        #endregion

        #region Validation

        /// <summary>
        /// The page's validity depends on the test number alone. None of the boolean options are
        /// checked.
        /// </summary>
        public override bool IsValid()
        {
            var valid = ValidationRuleBase.ViewModelValidate(TestCallNumberString, Validator.TelephoneNumberValidator);

            return valid;
        }

        /// <summary>
        /// Clears the test number through the property, so the model is updated and the view is
        /// notified as well.
        /// </summary>
        protected override void SanitizeData()
        {
            TestCallNumberString = string.Empty;
        }

        /// <summary>
        /// Column-level error lookup used by the binding. It returns the telephone-number
        /// validation message for TestCallNumberString, and null, meaning no error, for every other
        /// property name.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "TestCallNumberString":
                        return ViewModelValidation.ValidateTelephoneNumber((TestCallNumberString));
                }
                return null;
            }
        }

        #endregion
    }
}
