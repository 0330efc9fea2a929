/*
 * Coordinates call monitoring for a WPF application across three sources, TAPI, NCID and COM. Each
 * source reports through paired Started and Finished callbacks that set its busy flag, its init
 * flag and its state, and every state change folds all three into one status-bar string. Start and
 * stop commands drive MonitorControl and write the active flag into the application settings.
 * Call-control requests find the TAPI wrapper and line by permanent id, raise the call to Owner
 * privilege, act, and mostly drop back to Monitor. Suspend/resume and session lock/unlock are
 * handled here too, and one shared instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using JulMar.Atapi;
using Jam.Observables;
using Jam.UI.Commands;
using Microsoft.Win32;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.GUI.MainWindow;
using SmartCallMonitorApplication.GUI.PopUp;
using SmartCallMonitorApplication.Models;
using static SmartCallMonitorApplication.Models.CallInfo;
using SmartCallMonitorApplication.Properties;
using TAPICallWrapper = CallMonitorControl.CallPluginWrapper.TAPICallWrapper;
using NewCallEventArgs = SmartCallMonitorApplication.Core.ApplicationEventArgs.NewCallEventArgs;

namespace SmartCallMonitorApplication.Core.Manager
{
    /// <summary>
    /// This class provides control functions for monitoring.
    /// It tracks the monitoring state and handles call control requests.
    /// </summary>
    public class CallMonitorManager : ObservableObject
    {
        #region Events

        /// <summary>
        /// Raised first thing in UpdateAvailableTapiLines. Handlers see the new list before
        /// DataRepository lines, the outgoing line and the monitoring flags have been reconciled.
        /// </summary>
        public event Action AvailableTapiLinesUpdated;

        /// <summary>
        /// Raised by each of the three busy setters with the OR of all three flags, so listeners
        /// get true while any source is starting or stopping.
        /// </summary>
        public event Action<bool> MonitoringBusyChanged;

        /// <summary>
        /// Raised on suspend after monitoring has been stopped, if it was running.
        /// </summary>
        public event Action SystemSuspended;

        /// <summary>
        /// Raised on resume after monitoring has been restarted, if it was running before the
        /// suspend.
        /// </summary>
        public event Action SystemResumed;

        #endregion


        #region Private Fields

        /// <summary>
        /// Backing field for Instance. The constructor assigns it, and the Instance getter fills it
        /// from the application resources if it is still empty.
        /// </summary>
        private static CallMonitorManager m_Instance;

        /// <summary>
        /// Written only through TapiLineForOutgoingCalls so that change notification fires.
        /// </summary>
        private TapiLineAdapter m_TapiLineForOutgoingCalls;

        private SettingPlugInRepository m_SettingPlugInRepository;

        /// <summary>
        /// Created in the constructor, so it exists before any SettingPlugInRepository assignment
        /// forwards the repository to it.
        /// </summary>
        private readonly SettingsManager m_SettingsManager;

        /// <summary>
        /// Replaced as a whole through AvailableTapiLines, whose setter triggers the reconciliation
        /// in UpdateAvailableTapiLines.
        /// </summary>
        private List<TapiLineAdapter> m_AvailableTapiLines = new List<TapiLineAdapter>();

        /// <summary>
        /// Status-bar text. UpdateMonitoringState recomputes it after every source state change.
        /// </summary>
        private string m_MonitoringState = String.Empty;

        // GUI state

        private bool m_SessionLocked = false;

        /// <summary>
        /// Records at suspend whether MonitorControl was active, so resume restarts only monitoring
        /// that had been running.
        /// </summary>
        private bool m_WasRunningBeforePowerMode = false;

        /// <summary>
        /// Incoming calls missed while the session was locked. OnCallMissed fills it, and the
        /// unlock dialog reports its count.
        /// </summary>
        private readonly List<Call> m_MissedCallsSinceLockedSession = new List<Call>();

        /// <summary>
        /// Non-null only while an unlock dialog built by OnSessionSwitched is open. If an unlock is
        /// handled while it is set, only the dialog's message is refreshed.
        /// </summary>
        private CustomizableDialog m_CustomDialog;

        # region Monitoring-States

        #region TAPI

        /// <summary>
        /// Whether the user has started monitoring. Both CanExecute checks test it.
        /// </summary>
        private bool m_IsMonitoringActive = false;

        /// <summary>
        /// Never initialised, so it reads as Active (enum value 0) until the first TAPI callback
        /// sets a real state. The same holds for the NCID and COM state fields.
        /// </summary>
        private MonitoringStates m_TapiState;

        /// <summary>
        /// True between a TAPI init or shutdown start callback and its matching finish callback.
        /// </summary>
        private bool m_IsTapiBusy;

        /// <summary>
        /// Result of the last TAPI init, reset on shutdown. Any inited source makes the status text
        /// report that calls are being monitored.
        /// </summary>
        private bool m_IsTapiInited;

        #endregion

        #region NCID

        /// <summary>
        /// NCID counterpart of the TAPI state; it reads as Active until the first NCID callback.
        /// </summary>
        private MonitoringStates m_NcidState;

        /// <summary>
        /// True between an NCID start callback and its finish callback.
        /// </summary>
        private bool m_IsNcidBusy;

        /// <summary>
        /// Result of the last NCID init, cleared on shutdown.
        /// </summary>
        private bool m_IsNcidInited;

        #endregion

        #region COM

        /// <summary>
        /// COM counterpart of the TAPI state; it reads as Active until the first COM callback.
        /// </summary>
        private MonitoringStates m_ComState;

        private bool m_IsComBusy;

        private bool m_IsComInited;

        #endregion

        #endregion

        #region ICommands

        /// <summary>
        /// Command instances are created lazily by their property getters and then reused.
        /// </summary>
        private ICommand m_SendTapiInitRequestCommand;

        private ICommand m_StartMonitoringCommand;

        private ICommand m_StopMonitoringCommand;

        #endregion 

        #endregion


        #region Properties

        /// <summary>
        /// Singleton instance of the call monitor manager
        /// </summary>
        public static CallMonitorManager Instance
        {
            get
            {
                // On first access with no instance, the getter resolves the "CallMonitorManager"
                // application resource. Creating that resource runs the constructor, which also
                // assigns the field. FindResource throws if the key is missing, and the cast
                // throws if the resource has another type.
                return m_Instance ?? (m_Instance = (CallMonitorManager)(System.Windows.Application.Current.FindResource("CallMonitorManager")));
            }
            private set { m_Instance = value; }
        }

        public static string ProductVersionString { get; set; }

        public static bool SoundControlEnabled { get; set; }

        /// <summary>
        /// Indicates whether a usable sound device was found
        /// </summary>
        public static bool SoundDeviceFound { get; set; }

        public static bool UpdateOlContactsOnAppStart { get; set; }

        public static bool UpdateOlContactsOnOlItemChanges { get; set; }

        public static bool AutomaticUpdateCheckOnAppStart { get; set; }

        public static string CurrentRegionInternationalPrefix { get; set; }

        public static string WebSearchUrl { get; set; }

        public bool IsPopupOnCallEnabled { get; set; }

        public string PhonePrefixToRemoveFromCaller { get; set; }

        public string PhonePrefixToAddForOutgoing { get; set; }

        public string PhonePrefixToRemoveFromOutgoing { get; set; }

        public TapiLineAdapter TapiLineForOutgoingCalls
        {
            get
            {
                return m_TapiLineForOutgoingCalls;
            }
            set
            {
                // Assigning the same adapter raises no notification. This matters because
                // UpdateAvailableTapiLines may reassign the line it already holds.
                if (m_TapiLineForOutgoingCalls == value) return;

                m_TapiLineForOutgoingCalls = value;
                OnPropertyChanged(() => TapiLineForOutgoingCalls);
            }
        }

        public static string ExternalApplicationPath { get; set; }

        public static string ExternalApplicationParams { get; set; }

        public static string ExternalApplicationConditions { get; set; }

        public static bool IsExternalApplicationExecutable { get; set; }

        public DataRepository DataRepository { get; set; }

        public MonitorControl MonitorControl { get; set; }

        /// <summary>
        /// Setting the list raises PropertyChanged and then reconciles repository lines, the
        /// outgoing line and monitoring flags. SettingPlugInRepository must already be set, because
        /// the reconciliation reads the TAPI settings from it.
        /// </summary>
        public List<TapiLineAdapter> AvailableTapiLines
        {
            get { return m_AvailableTapiLines; }
            set
            {
                m_AvailableTapiLines = value;
                OnPropertyChanged(() => AvailableTapiLines);
                UpdateAvailableTapiLines();
            }
        }

        public SettingPlugInRepository SettingPlugInRepository
        {
            get { return m_SettingPlugInRepository; }

            set
            {
                m_SettingPlugInRepository = value;
                // Keeps the settings manager working on the same repository as this class.
                m_SettingsManager.SettingsRepository = value;
            }
        }

        public PopUpNotificationViewModel NotificationVm { get; set; }

        public PopupMessageViewModel PopupMessageVm { get; set; }

        public string MonitoringState
        {
            get { return m_MonitoringState; }
            set
            {
                m_MonitoringState = value;
                OnPropertyChanged(() => MonitoringState);
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// The view models are built first because SettingsManager takes NotificationVm. Instance
        /// is assigned before the system events are hooked.
        /// </summary>
        public CallMonitorManager()
        {
            DataRepository = new DataRepository();
            NotificationVm = new PopUpNotificationViewModel();
            PopupMessageVm = new PopupMessageViewModel();

            m_SettingsManager = new SettingsManager(NotificationVm);

            Instance = this;
            // SystemEvents is static and keeps these handlers, and so this instance, until
            // UnhookSystemEvents removes them.
            HookSystemEvents();
        }

        #endregion

        #region Event Handling Methods

        #region Power Mode/Session Switch

        public void HookSystemEvents()
        {
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            SystemEvents.SessionSwitch += OnSessionSwitched;
        }

        public void UnhookSystemEvents()
        {
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            SystemEvents.SessionSwitch -= OnSessionSwitched;
        }

        /// <summary>
        /// Suspend and resume are handled as a pair through m_WasRunningBeforePowerMode. Other
        /// power modes, such as a status change, are ignored.
        /// </summary>
        private void OnPowerModeChanged(object pSender, PowerModeChangedEventArgs pArgs)
        {
            if (pArgs.Mode == PowerModes.Suspend)
            {
                DebugHelper.WriteLine("Power mode switched to suspended. Stop monitoring.");
                
                // Captured before stopping, because stopping changes MonitorControl.Active.
                m_WasRunningBeforePowerMode = MonitorControl.Active;
                if (MonitorControl.Active)
                {
                    // Passing false clears the active flag in the settings model without saving
                    // it, so a suspend alone does not persist a stopped state.
                    ExecuteStopMonitoringCommand(false);
                }

                if (SystemSuspended != null)
                {
                    SystemSuspended();
                }
            }
            else if (pArgs.Mode == PowerModes.Resume)
            {
                DebugHelper.WriteLine("Power mode switched to resume. Start monitoring.");
                
                // If monitoring was off at suspend, resume leaves it off.
                if (m_WasRunningBeforePowerMode)
                {
                    ExecuteStartMonitoringCommand(false);
                }

                if (SystemResumed != null)
                {
                    SystemResumed();
                }
            }
        }

        /// <summary>
        /// Does nothing while the ShowMissedCallsDialog setting is off. In that case the lock is
        /// never recorded, so OnCallMissed collects nothing either. A lock sets the flag. Any other
        /// reason is ignored unless a lock was seen first, and only an unlock after a lock reaches
        /// the dialog logic.
        /// </summary>
        private void OnSessionSwitched(object pSender, SessionSwitchEventArgs pArgs)
        {
            var showMissedCallsDialog = SettingPlugInRepository.GetSettingModel<ApplicationSettingsPlugInSettingModel>().ShowMissedCallsDialog;
            if (!showMissedCallsDialog)
            {
                return;
            }

            if (pArgs.Reason == SessionSwitchReason.SessionLock)
            {
                m_SessionLocked = true;
            }
            else if (!m_SessionLocked)
            {
                // Reasons such as connect or logon that arrive without a prior lock end here.
                return;
            }
            else if (pArgs.Reason == SessionSwitchReason.SessionUnlock)
            {
                m_SessionLocked = false;

                // Example: the session is locked, two incoming calls are missed, then it is
                // unlocked; the dialog message is formatted with the count 2. The list is cleared
                // after every handled unlock, except when an open dialog was only refreshed.
                if (m_MissedCallsSinceLockedSession.Count > 0)
                {
                    var dialogCreated = false;
                    // A new MessageBoxResult is the None value. It stays None unless the dialog is
                    // shown, so the OK branch below cannot run by default.
                    MessageBoxResult dialogResult = new MessageBoxResult();

                    // Builds a new dialog when none is open. Its message comes from the
                    // MissedCallsNotification resource with the current count.
                    if (m_CustomDialog == null)
                    { 
                        // Initial state
                        m_CustomDialog = new CustomizableDialog(new CustomizableDialogParams
                            {
                                IsHideDialogVisible = true,
                                Message = String.Format(Resources.MissedCallsNotification, m_MissedCallsSinceLockedSession.Count),
                                Title = "SmartCallMonitor"
                            });
                        dialogCreated = true;
                    }
                    else
                    {
                        // An open dialog only gets the new count, and the method returns before
                        // the list is cleared, so the calls stay counted.
                        m_CustomDialog.Params.Message = String.Format(Resources.MissedCallsNotification, m_MissedCallsSinceLockedSession.Count);
                        return;
                    }

                    MainWindowViewModel mainWindow = null;

                    if (dialogCreated)
                    {
                        // Show only if we created it

                        dialogResult = m_CustomDialog.ShowDialog();

                        // The hide checkbox is inverted into ShowMissedCallsDialog. Ticking it
                        // turns off future dialogs and also future collection of missed calls.
                        var hideDialog = m_CustomDialog.Params.HideDialog;

                        SettingPlugInRepository.UpdateSettings<ApplicationSettingsPlugInSettingModel>(model =>
                            model.ShowMissedCallsDialog = !hideDialog);
                        
                        // Clearing the reference lets the next unlock build a fresh dialog.
                        m_CustomDialog = null;
                    }

                    // Only an OK result brings the main window forward and switches to the journal
                    // view.
                    if (dialogResult == MessageBoxResult.OK)
                    {
                        mainWindow = System.Windows.Application.Current.FindResource("MainWindowViewModel") as MainWindowViewModel;

                        if (mainWindow != null)
                        {
                            // Make sure we'll find it visible
                            mainWindow.MainWindowVisible = true;
                            // Both flags are set so the window is shown and also stays in front.
                            mainWindow.MainWindowTopMost = true;
                        }

                        VisibilityManager.Instance.ChangeToJournal();
                    }
                }

                // Reset
                m_MissedCallsSinceLockedSession.Clear();
            }
        }

        #endregion 

        #endregion

        #region Monitoring-State Changers

        #region TAPI

        public bool IsMonitoringActive
        {
            get
            {
                return m_IsMonitoringActive;
            }

            set
            {
                m_IsMonitoringActive = value;
                OnPropertyChanged(() => IsMonitoringActive);
            }
        }

        /// <summary>
        /// The setter raises no notification of its own. It recomputes MonitoringState, which does.
        /// </summary>
        public MonitoringStates TapiState
        {
            get
            {
                return m_TapiState;
            }

            set
            {
                m_TapiState = value;
     
                UpdateMonitoringState();
            }
        }

        public bool IsTapiBusy
        {
            get
            {
                return m_IsTapiBusy;
            }

            set
            {
                m_IsTapiBusy = value;
                OnPropertyChanged(() => IsTapiBusy);

                // Reports the combined busy state, not just TAPI's. The NCID and COM setters do
                // the same.
                if (MonitoringBusyChanged != null)
                {
                    MonitoringBusyChanged(IsTapiBusy || IsNcidBusy || IsComBusy);
                }
            }
        }

        public bool IsTapiInited
        {
            get
            {
                return m_IsTapiInited;
            }

            set
            {
                m_IsTapiInited = value;
                OnPropertyChanged(() => IsTapiInited);
            }
        }

        /// <summary>
        /// Raised by SendTapiInitRequestCommand. If nothing subscribes, the command does nothing.
        /// </summary>
        public event Action RetryTapiInitUserRequest;

        public ICommand SendTapiInitRequestCommand
        {
            get
            {
                return m_SendTapiInitRequestCommand ?? (m_SendTapiInitRequestCommand = new DelegateCommand(delegate()
                {
                    if (RetryTapiInitUserRequest == null)
                        return;

                    RetryTapiInitUserRequest();
                }));
            }
        }

        /// <summary>
        /// Busy is set before the state because the state setter calls UpdateMonitoringState, which
        /// shows the init text only while IsTapiBusy is true.
        /// </summary>
        public void OnTapiInitStarted()
        {
            IsTapiBusy = true;
            TapiState = MonitoringStates.Activating;
        }

        /// <summary>
        /// Busy and inited are updated before the state so the recomputed status reflects the final
        /// result. A failure shows a dialog only when the ShowTapiInitFailedDialog setting allows
        /// it.
        /// </summary>
        public void OnTapiInitFinished(InitEventArgs pArgs)
        {
            IsTapiBusy = false;

            IsTapiInited = pArgs.Success;
            if (pArgs.Success)
            {
                TapiState = MonitoringStates.Active;
            }
            else
            {
                TapiState = MonitoringStates.Failed;
        
                var showTapiInitFailedDialog = SettingPlugInRepository.GetSettingModel<ApplicationSettingsPlugInSettingModel>().ShowTapiInitFailedDialog;
                if (showTapiInitFailedDialog)
                {
                    PopupMessageVm.TapiFailedMessage = Resources.TapiInitFailedMessage;
                    
                    // A null or empty FailedLines leaves just the base failure message.
                    if (pArgs.FailedLines != null)
                    {
                        if (pArgs.FailedLines.Count > 0)
                        {
                            // Example: FailedLines ["L1", "L2"] gives "L1, L2". A separator is
                            // added only between names, never after the last one.
                            var linesString = new StringBuilder();
                            // Get all line names
                            for (var i = 0; i < pArgs.FailedLines.Count; i++)
                            {
                                linesString.Append(pArgs.FailedLines[i]);
                                if (i < pArgs.FailedLines.Count - 1)
                                {
                                    linesString.Append(", ");
                                }
                            }

                            // The names are appended on a new line after the line-info resource
                            // text.
                            PopupMessageVm.TapiFailedMessage +=
                                "\n" + Resources.TapiInitFailedMessage_LineInfo + linesString;
                        }
                    }

                    PopupMessageVm.ShowTapiInitFailedDialog.Execute(null);
                }
            }
        }

        /// <summary>
        /// Busy is set before the state so the status bar shows the TAPI shutdown text.
        /// </summary>
        public void OnTapiShutdownStarted()
        {
            IsTapiBusy = true;
            TapiState = MonitoringStates.Deactivating;
        }

        /// <summary>
        /// Clears inited before the state change so the status no longer counts TAPI as monitoring.
        /// </summary>
        public void OnTapiShutdownFinished()
        {
            IsTapiBusy = false;

            IsTapiInited = false;
            TapiState = MonitoringStates.Inactive;
        }

        #endregion

        #region NCID

        public MonitoringStates NcidState
        {
            get
            {
                return m_NcidState;
            }

            set
            {
                m_NcidState = value;
                UpdateMonitoringState();
            }
        }

        public bool IsNcidBusy
        {
            get
            {
                return m_IsNcidBusy;
            }

            set
            {
                m_IsNcidBusy = value;
                OnPropertyChanged(() => IsNcidBusy);

                if (MonitoringBusyChanged != null)
                {
                    MonitoringBusyChanged(IsTapiBusy || IsNcidBusy || IsComBusy);
                }
            }
        }

        public bool IsNcidInited
        {
            get
            {
                return m_IsNcidInited;
            }

            set
            {
                m_IsNcidInited = value;
                OnPropertyChanged(() => IsNcidInited);
            }
        }

        /// <summary>
        /// Same ordering as the TAPI callbacks: busy first, so the NCID initializing text appears.
        /// </summary>
        public void OnNcidInitStarted()
        {
            IsNcidBusy = true;
            NcidState = MonitoringStates.Activating;
        }

        /// <summary>
        /// Unlike TAPI, an NCID init failure only sets the Failed state, with no dialog.
        /// </summary>
        public void OnNcidInitFinished(InitEventArgs pArgs)
        {
            IsNcidBusy = false;

            IsNcidInited = pArgs.Success;
            if (pArgs.Success)
            {
                NcidState = MonitoringStates.Active;
            }
            else
            {
                NcidState = MonitoringStates.Failed;
            }
        }

        public void OnNcidShutdownStarted()
        {
            IsNcidBusy = true;
            NcidState = MonitoringStates.Deactivating;
        }

        /// <summary>
        /// Clears inited before setting Inactive, for the same status recomputation reason as TAPI.
        /// </summary>
        public void OnNcidShutdownFinished()
        {
            IsNcidBusy = false;

            IsNcidInited = false;
            NcidState = MonitoringStates.Inactive;
        }

        /// <summary>
        /// Feeds a hand-built NCID-style line to the NCIDCallWrapper's ParseTestLine, so NCID call
        /// handling can be driven without a real NCID connection.
        /// </summary>
        public void TestNcidParsing(string pNumber, CallStatus pStatus)
        {
            // Find returns the first registered wrapper that is an NCIDCallWrapper.
            var ncidWrapper = (MonitorControl.WrapperPluginList.Find(p => p is NCIDCallWrapper)) as NCIDCallWrapper;

            // Determine direction and modify raw number (prefixes, type, etc.)
            var callDirection = CallDirection.Outgoing;
            var newPhoneNumber = pNumber;

            // Example: "i:12345" gives an incoming call to 12345, while "o:12345" gives an
            // outgoing one. Input with no colon, or with more than one, stays outgoing and keeps
            // the whole string as the number.
            var numberParts = pNumber.Split(':');
            if (numberParts.Length == 2)
            {
                if (numberParts[0] == "i")
                {
                    callDirection = CallDirection.Incoming;
                }

                newPhoneNumber = numberParts[1];
            }

            // Ringing sends RING for incoming calls and CALL for outgoing ones, each stamped with
            // the current time in dd.MM.yy HH:mm:ss format. Statuses other than Ringing, Connected
            // and Finished send nothing.
            if (pStatus == CallStatus.Ringing)
            {
                var t1 = DateTime.Now;
                if (callDirection == CallDirection.Incoming)
                {
                    ncidWrapper.ParseTestLine(t1.ToString("dd.MM.yy HH:mm:ss") + ";RING;0;" + newPhoneNumber +
                                              ";123456;");
                }
                else
                {
                    ncidWrapper.ParseTestLine(t1.ToString("dd.MM.yy HH:mm:ss") + ";CALL;0;0;123456;" +
                                              newPhoneNumber + ";");
                }
            }
            else if (pStatus == CallStatus.Connected)
            {
                var t2 = DateTime.Now;
                ncidWrapper.ParseTestLine(t2.ToString("dd.MM.yy HH:mm:ss") + ";CONNECT;0;0;" + newPhoneNumber + ";");
            }
            else if (pStatus == CallStatus.Finished)
            {
                // The DISCONNECT line carries no number.
                var t3 = DateTime.Now;
                ncidWrapper.ParseTestLine(t3.ToString("dd.MM.yy HH:mm:ss") + ";DISCONNECT;0;0;");
            }
        }

        #endregion

        #region COM

        public MonitoringStates ComState
        {
            get
            {
                return m_ComState;
            }

            set
            {
                m_ComState = value;
                UpdateMonitoringState();
            }
        }

        public bool IsComBusy
        {
            get
            {
                return m_IsComBusy;
            }

            set
            {
                m_IsComBusy = value;
                OnPropertyChanged(() => IsComBusy);

                if (MonitoringBusyChanged != null)
                {
                    MonitoringBusyChanged(IsTapiBusy || IsNcidBusy || IsComBusy);
                }
            }
        }

        public bool IsComInited
        {
            get
            {
                return m_IsComInited;
            }

            set
            {
                m_IsComInited = value;
                OnPropertyChanged(() => IsComInited);
            }
        }

        /// <summary>
        /// Busy is set before the state so the COM initializing text appears.
        /// </summary>
        public void OnComInitStarted()
        {
            IsComBusy = true;
            ComState = MonitoringStates.Activating;
        }

        /// <summary>
        /// A COM init failure sets Failed without showing any dialog.
        /// </summary>
        public void OnComInitFinished(InitEventArgs pArgs)
        {
            IsComBusy = false;

            IsComInited = pArgs.Success;
            if (pArgs.Success)
            {
                ComState = MonitoringStates.Active;
            }
            else
            {
                ComState = MonitoringStates.Failed;
            }
        }

        public void OnComShutdownStarted()
        {
            IsComBusy = true;
            ComState = MonitoringStates.Deactivating;
        }

        /// <summary>
        /// Clears inited before the state change so the status text drops COM from the monitoring
        /// check.
        /// </summary>
        public void OnComShutdownFinished()
        {
            IsComBusy = false;

            IsComInited = false;
            ComState = MonitoringStates.Inactive;
        }

        #endregion

        /// <summary>
        /// Builds the status text in three steps. First, any inited source gives "monitoring",
        /// otherwise "not monitoring". Next, a busy source overrides it, checked in the order TAPI,
        /// NCID, COM. If none is busy, a failed source overrides it in the same order. Example:
        /// NCID inited, TAPI Failed and nothing busy gives the TAPI error text. A busy source hides
        /// another source's failure.
        /// </summary>
        private void UpdateMonitoringState()
        {
            if (IsTapiInited || IsNcidInited || IsComInited)
            {
                MonitoringState = Resources.StatusBar_CallsMonitoring;
            }
            else
            {
                MonitoringState = Resources.StatusBar_CallsNotMonitoring;
            }

            // A busy source whose state is neither Activating nor Deactivating keeps the base
            // text, and the failure checks are skipped.
            if (IsTapiBusy)
            {
                if (m_TapiState == MonitoringStates.Activating)
                {
                    MonitoringState = Resources.StatusBar_InitTapiLines;
                }
                else if (m_TapiState == MonitoringStates.Deactivating)
                {
                    MonitoringState = Resources.StatusBar_ShutdownTapi;
                }
            }
            else if (IsNcidBusy)
            {
                if (m_NcidState == MonitoringStates.Activating)
                {
                    MonitoringState = Resources.StatusBar_NcidIsInitializing;
                }
                else if (m_NcidState == MonitoringStates.Deactivating)
                {
                    MonitoringState = Resources.StatusBar_ShutdownNcid;
                }
            }
            else if (IsComBusy)
            {
                if (m_ComState == MonitoringStates.Activating)
                {
                    MonitoringState = Resources.StatusBar_ComIsInitializing;
                }
                else if (m_ComState == MonitoringStates.Deactivating)
                {
                    MonitoringState = Resources.StatusBar_ShutdownCom;
                }
            }
            else if (m_TapiState == MonitoringStates.Failed)
            {
                MonitoringState = Resources.StatusBar_TapiErrors;
            }
            else if (m_NcidState == MonitoringStates.Failed)
            {
                MonitoringState = Resources.StatusBar_NcidInitFailed;
            }
            else if (m_ComState == MonitoringStates.Failed)
            {
                MonitoringState = Resources.StatusBar_ComInitErrors;
            }
        }

        #endregion

        #region RequeryCall Methods

        /// <summary>
        /// The adapter overload unwraps its Model and delegates to the Call overload. That overload
        /// asks MonitorControl to refresh contact data, with or without the number parser.
        /// </summary>
        public void RequeryCall(CallAdapter pAdapter, bool pUseParser)
        {
            RequeryCall(pAdapter.Model, pUseParser);
        }

        public void RequeryCall(Call pCall, bool pUseParser)
        {
            MonitorControl.RefreshContactDataWithLookup(pCall, pUseParser);
        }

        #endregion

        #region ShowCallPopUp

        /// <summary>
        /// Does nothing when pop-ups are disabled. The message is chosen in the order incoming,
        /// outgoing, test; if none applies, the previous Message is kept.
        /// </summary>
        public void ShowCallPopUp(Call pCall)
        {
            if (!IsPopupOnCallEnabled)
            {
                return;
            }

            if (pCall.CallInfo.IsIncomingCall)
            {
                NotificationVm.Message = Resources.PopUpWindow_IncomingCallMsg;
            }
            else if (pCall.CallInfo.IsOutgoingCall)
            {
                NotificationVm.Message = Resources.PopUpWindow_OutgoingCallMsg;
            }
            else if (pCall.CallInfo.IsTestCall)
            {
                NotificationVm.Message = Resources.PopUpWindow_TestCallMsg;
            }

            NotificationVm.CurrentCall = new CallAdapter(pCall);

            // Dispatcher.Invoke runs the show command on the UI thread and waits for it, so
            // callers on other threads can use this method. Message and CurrentCall are still set
            // on the calling thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => NotificationVm.ShowPopUp.Execute(null));
        }

        #endregion

        #region UpdateAvailableLines

        /// <summary>
        /// Reconciles the new TAPI line list in order: notify listeners, register each line, remove
        /// repository lines that are gone, resolve the outgoing line, then copy monitoring flags
        /// from the TAPI settings model.
        /// </summary>
        private void UpdateAvailableTapiLines()
        {
            // Fire off
            if (AvailableTapiLinesUpdated != null)
            {
                AvailableTapiLinesUpdated();
            }

            // Look up the TAPI settings
            var tapiModel = SettingPlugInRepository.GeneralPlugInSettingListRef
                .Find(model => model is TapiMonitorPlugInSettingModel) as TapiMonitorPlugInSettingModel;

            // Add or remove lines, which are new or no longer available
            foreach (var line in AvailableTapiLines)
            {
                // Wraps each adapter in a Line for the repository and subscribes the repository to
                // that adapter's monitoring changes.
                DataRepository.AddLine(new Line(line));
                line.MonitoringChanged += DataRepository.OnLineMonitoringChanged; 
            }

            // Runs backwards so removing an entry does not shift the indices still to be visited.
            for (var i = DataRepository.Lines.Count - 1; i >= 0; i--)
            {
                // Remove line
                if (AvailableTapiLines.Find(adapter => adapter.PermanentId == DataRepository.Lines[i].CallingLinePermanentId) == null)
                {
                    DataRepository.RemoveLine(DataRepository.Lines[i]);
                }
            }

            // Clear reference to outgoing line on update if line no longer exists
            if (tapiModel.TAPI_LineForOutgoingCalls != null)
            {
                // If the saved outgoing line is no longer available, Find returns null. That
                // clears the reference and lets the fallback below choose a line.
                TapiLineForOutgoingCalls =
                    AvailableTapiLines.Find(line=> line.PermanentId == tapiModel.TAPI_LineForOutgoingCalls.PermanentId);
            }

            // Set reference to outgoing line on update if not set
            if (TapiLineForOutgoingCalls == null)
            {
                // Fallback: the first line that is valid and supports MakeCall. Capabilities are
                // read only for valid lines, and the result is null if no line qualifies.
                TapiLineForOutgoingCalls = AvailableTapiLines.Find(line =>
                {
                    if (line.TapiLine.IsValid)
                    {
                        return line.TapiLine.Capabilities.SupportsMakeCall;
                    }
                    return false;
                });
            }

            // Apply monitoring flags from settings
            // Lines are matched by permanent ID. The ID may be null-based but it's unique on every PC.
            foreach (var availableLine in tapiModel.TAPI_AvailableTapiLines)
            {
                // Settings entries with no matching available line are skipped.
                TapiLineAdapter tapiLine = AvailableTapiLines.Find(l => l.PermanentId == availableLine.PermanentId);
                
                if (tapiLine != null)
                {
                    tapiLine.Monitoring = availableLine.Monitoring;
                }
            }
        }
        
        #endregion

        #region OnCallMissed

        /// <summary>
        /// Collects a call only while a lock is recorded and only if the call is incoming. Outgoing
        /// or test misses are dropped.
        /// </summary>
        public void OnCallMissed(object pSender, CallMissedEventArgs pArgs)
        {
            // Notify only if this is an incoming one

            if (m_SessionLocked)
            {
                if (pArgs.MissedCall.CallInfo.IsIncomingCall)
                {
                    m_MissedCallsSinceLockedSession.Add(pArgs.MissedCall);
                }
            }
        }

        #endregion


        #region OnMakeCall

        /// <summary>
        /// Places an outgoing call only on an open line that has a non-empty called number. The
        /// number is parsed by the TapiNumberParser, translated into a dialable string, and dialled
        /// on the line's first address. The Call is then filled in from the new TAPI call.
        /// Exceptions raise MakeCallFailed; the other failure paths only log.
        /// </summary>
        public void OnMakeCall(MakeCallEventArgs pE)
        {
            var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
            // ToList searches a copy of the current list.
            var lineAdapter = AvailableTapiLines.ToList().Find(adapter => adapter.PermanentId == pE.LineAdapter.PermanentId);
            var line = lineAdapter != null ? lineAdapter.TapiLine : null;
            if (line != null && line.IsOpen)
            {
                if (pE.Call.CallInfo.CalledNumber.Length > 0)
                {
                    try
                    {    
                        // Parse number
                        var tapiNumberParser = (TapiNumberParser)MonitorControl.NumberParserList.Find(p => p is TapiNumberParser);
                        pE.Call.CallInfo.CalledNumber = tapiNumberParser.ParseOutgoingNumber(pE.Call);
                        DebugHelper.WriteLine("OnMakeCall: Parsed outgoing number: " + pE.Call.CallInfo.CalledNumber);
                        
                        // Translate number
                        var tapiDialString = line.TranslateNumber(pE.Call.CallInfo.CalledNumber, default(TranslationOptions));
                        var translatedNumber = tapiDialString.DialableNumber;
                        DebugHelper.WriteLine("OnMakeCall: Translated number: " + translatedNumber);

                        // Make the call
                        var tapiCall = line.Addresses[0].MakeCall(translatedNumber);
                        // Owner privilege is kept on the new call; the call is not set back to
                        // Monitor here.
                        tapiCall.Privilege = Privilege.Owner;
                        
                        // Init call properties after call - call transfers happen
                        pE.Call.CallInfo.MonitoredBy = "TAPI";
                        pE.Call.CallInfo.CallingLinePermanentId = line.PermanentId;
                        pE.Call.CallInfo.LineName = line.Name;
                        pE.Call.CallInfo.Id = tapiCall.Id;
                        pE.Call.CallInfo.Status = CallStatus.Ringing;
                        pE.Call.CallInfo.Type = CallType.Outbound;
                        pE.Call.CallInfo.Direction = CallDirection.Outgoing;
                        
                        // Copies the capability flags of the new TAPI call onto the application's
                        // Call.
                        pE.Call.Flags.SetCallFlagsFromTapi(tapiCall);

                        // Only when the TAPI wrapper handles all or outbound call types is the
                        // call passed on as a new call, through the same entry point used for
                        // incoming calls.
                        if (tapiWrapper.CallTypesToHandle == CallType.All 
                            || tapiWrapper.CallTypesToHandle == CallType.Outbound)
                        {
                            MonitorControl.RegisteredCallWrapper_OnIncomingCall(this, new NewCallEventArgs(pE.Call));
                        }

                    }
                    catch (Exception ex)
                    {
                        DebugHelper.WriteLine("OnMakeCall: " + ex.Message);
                        // Raised only for exceptions thrown inside the try block. A closed line or
                        // empty number does not raise it.
                        if (MakeCallFailed != null)
                        {
                            MakeCallFailed();
                        }
                    }
                }
                else
                {
                    DebugHelper.WriteLine("Could not make call");
                }
            }
            else
            {
                if (line == null)
                {
                    DebugHelper.WriteLine("Could not make call - line " + pE.LineAdapter.Name + " not found");
                }
                else if (!line.IsOpen)
                {
                    DebugHelper.WriteLine("Could not make call - line " + line.Name + " is closed");
                }
                else
                {
                    DebugHelper.WriteLine("Could not make call");
                }
            }
        }

        public event Action MakeCallFailed;
        
        #endregion

        #region OnAnswerCall

        /// <summary>
        /// Raised after a successful answer and the repository status update.
        /// </summary>
        public event Action CallAnswered;

        /// <summary>
        /// Finds the TAPI line in the wrapper's CurrentLines by permanent id and the call by id. It
        /// answers under Owner privilege and then returns to Monitor. A missing wrapper, line or
        /// call throws, which is logged, and CallAnswered is not raised.
        /// </summary>
        public void OnAnswerCall(CallAdapter pCallAdapter)
        {
            try
            {
                var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
                TapiCall tapiCall;
                TapiLineAdapter line;

                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pCallAdapter.LinePermanentId);
                tapiCall = line.TapiLine.GetCallById(pCallAdapter.CallId);
                
                tapiCall.Privilege = Privilege.Owner;
                tapiCall.Answer();   
                tapiCall.Privilege = Privilege.Monitor;

                // Several repository entries can share one call id; every one of them is marked
                // Connected. ToList iterates over a copy of CurrentCalls.
                var callList = DataRepository.CurrentCalls.ToList().FindAll(call => call.CallInfo.Id == pCallAdapter.CallId);
                foreach (var c in callList)
                {
                    c.CallInfo.Status = CallStatus.Connected;
                }

                DebugHelper.WriteLine("Call " + pCallAdapter.CalledNumber + " on line " + pCallAdapter.CallLineName + " answered.");

                if (CallAnswered != null)
                {
                    CallAnswered();
                }
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        #endregion

        #region OnHoldCall

        public event Action CallHolded;

        /// <summary>
        /// Holds the call under Owner privilege, then returns to Monitor. Failures are logged, and
        /// CallHolded is not raised.
        /// </summary>
        public void OnHoldCall(HoldCallEventArgs pArgs)
        {
            try
            {
                var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
                TapiCall tapiCall;
                TapiLineAdapter line;

                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pArgs.CallAdapter.LinePermanentId);
                tapiCall = line.TapiLine.GetCallById(pArgs.CallAdapter.CallId);

                // Set hold
                tapiCall.Privilege = Privilege.Owner;
                tapiCall.Hold();
                tapiCall.Privilege = Privilege.Monitor;

                var callList = DataRepository.CurrentCalls.ToList().FindAll(call => call.CallInfo.Id == pArgs.CallAdapter.CallId);
                foreach (var c in callList)
                {
                    // Example: two entries with call id 7, one on the held line and one on
                    // another. Both become OnHold, but only the entry on the held line gets
                    // CanUnhold.
                    if (c.CallInfo.CallingLinePermanentId == line.PermanentId)
                        c.Flags.CanUnhold = true;

                    c.CallInfo.Status = CallStatus.OnHold;
                }

                DebugHelper.WriteLine("Call " + pArgs.CallAdapter.CalledNumber + " held.");

                if (CallHolded != null)
                {
                    CallHolded();
                }
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        #endregion

        #region OnUnholdCall

        public event Action CallUnholded;

        /// <summary>
        /// Mirror of OnHoldCall: unholds, clears CanUnhold on entries of the same line and marks
        /// all entries with that call id Connected.
        /// </summary>
        public void OnUnholdCall(HoldCallEventArgs pArgs)
        {
            try
            {
                var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
                TapiCall tapiCall;
                TapiLineAdapter line;

                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pArgs.CallAdapter.LinePermanentId);
                tapiCall = line.TapiLine.GetCallById(pArgs.CallAdapter.CallId);

                // Release hold
                tapiCall.Privilege = Privilege.Owner;
                tapiCall.Unhold();
                tapiCall.Privilege = Privilege.Monitor;

                var callList = DataRepository.CurrentCalls.ToList().FindAll(call => call.CallInfo.Id == pArgs.CallAdapter.CallId);
                foreach (var c in callList)
                {
                    if (c.CallInfo.CallingLinePermanentId == line.PermanentId)
                        c.Flags.CanUnhold = false;

                    c.CallInfo.Status = CallStatus.Connected;
                }

                DebugHelper.WriteLine("Call " + pArgs.CallAdapter.CalledNumber + " unheld.");

                if (CallUnholded != null)
                {
                    CallUnholded();
                }
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        #endregion

        #region OnDropCall

        /// <summary>
        /// Drops the call under Owner privilege. Repository statuses are not changed here, and
        /// failures are only logged.
        /// </summary>
        public void OnDropCall(DropCallEventArgs pArgs)
        {
            try
            {
                var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
                TapiCall tapiCall;
                TapiLineAdapter line;

                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pArgs.CallAdapter.LinePermanentId);
                tapiCall = line.TapiLine.GetCallById(pArgs.CallAdapter.CallId);

                tapiCall.Privilege = Privilege.Owner;
                tapiCall.Drop();
                tapiCall.Privilege = Privilege.Monitor;

                DebugHelper.WriteLine("Call " + pArgs.CallAdapter.CalledNumber + " dropped.");
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        /// <summary>
        /// Same as OnDropCall, but the line and call ids come from the Call's CallInfo instead of
        /// an adapter.
        /// </summary>
        public void DropCall(Call pCall)
        {
            try
            {
                var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
                TapiCall tapiCall;
                TapiLineAdapter line;

                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pCall.CallInfo.CallingLinePermanentId);
                tapiCall = line.TapiLine.GetCallById(pCall.CallInfo.Id);

                tapiCall.Privilege = Privilege.Owner;
                tapiCall.Drop();
                tapiCall.Privilege = Privilege.Monitor;

                DebugHelper.WriteLine("Call " + pCall.CallInfo.CalledNumber + " dropped.");
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        #endregion

        #region OnRedirectCall

        /// <summary>
        /// Translates the destination through TAPI and redirects the call. The privilege returns to
        /// Monitor only when the redirect succeeds, and exceptions log only their message.
        /// </summary>
        public void OnRedirectCall(RedirectCallEventArgs pArgs)
        {
            TapiCall call;
            NumberInfo info;

            var destinationNumber = string.Empty;

            var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
            TapiLineAdapter line = null;

            try
            {
                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pArgs.CallAdapter.LinePermanentId);
                call = line.TapiLine.GetCallById(pArgs.CallAdapter.CallId);

                call.Privilege = Privilege.Owner;

                // Create tapi dial string (translated)
                info = line.TapiLine.TranslateNumber(pArgs.DestinationNumber, default(TranslationOptions));
                destinationNumber = info.DialableNumber;

                // When translation gives no destination country, 0 is passed as the country code.
                if (info.DestinationCountry != null)
                {
                    call.Redirect(destinationNumber, info.DestinationCountry.CountryCode);
                }
                else
                {
                    call.Redirect(destinationNumber, 0);
                }

                call.Privilege = Privilege.Monitor;

                DebugHelper.WriteLine("Call " + pArgs.CallAdapter.CalledNumber + " redirected successfully.");
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine("Redirect failed: " + ex.Message);
            }
        }

        #endregion

        #region OnTransferCall

        /// <summary>
        /// Translates both the destination and the call's called number. A consultation transfer
        /// calls SetupTransfer with voice parameters, whatever the destination country. A blind
        /// transfer passes the translated country code, or 0 when there is none.
        /// </summary>
        public void OnTransferCall(RedirectCallEventArgs pArgs)
        {
            TapiCall call;
            NumberInfo info, sourceInfo;

            var tapiWrapper = (TAPICallWrapper)(MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper));
            TapiLineAdapter line;

            try
            {
                line = tapiWrapper.CurrentLines.Find(adapter => adapter.PermanentId == pArgs.CallAdapter.LinePermanentId);
                call = line.TapiLine.GetCallById(pArgs.CallAdapter.CallId);

                call.Privilege = Privilege.Owner;

                // Create tapi dial string (translated)
                info = line.TapiLine.TranslateNumber(pArgs.DestinationNumber, default(TranslationOptions));
                var destinationNumber = info.DialableNumber;
                // The translated called number becomes the origination address in the consultation
                // parameters.
                sourceInfo = line.TapiLine.TranslateNumber(pArgs.CallAdapter.CalledNumber, default(TranslationOptions));
                var sourceNumber = sourceInfo.DialableNumber;

                // First assemble call parameters
                var parameters = new MakeCallParams
                {
                    TargetAddress = destinationNumber,
                    OriginationAddress = sourceNumber,
                    BearerMode = BearerModes.Voice,
                    MediaMode = MediaModes.InteractiveVoice
                };

                if (info.DestinationCountry != null)
                {
                    if (pArgs.IsConsultationTransfer)
                    {
                        call.SetupTransfer(parameters);
                    }
                    else
                    {
                        call.BlindTransfer(destinationNumber, info.DestinationCountry.CountryCode);
                    }
                }
                else
                {
                    if (pArgs.IsConsultationTransfer)
                    {
                        call.SetupTransfer(parameters);
                    }
                    else
                    {
                        call.BlindTransfer(destinationNumber, 0);
                    }
                }
                // Reached only if the transfer call did not throw. Otherwise the exception is
                // logged and the privilege is left as Owner.
                call.Privilege = Privilege.Monitor;

                DebugHelper.WriteLine("Call " + pArgs.CallAdapter.CalledNumber + " transferred successfully.");
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        #endregion

        #region OnSettingsChanged

        /// <summary>
        /// All settings change handling is done by SettingsManager.
        /// </summary>
        public void OnSettingsChanged(object pSender, EventArgs pE)
        {
            m_SettingsManager.HandleChangedSettings();
        }

        #endregion

        #region CallMonitorStarted

        /// <summary>
        /// Raised at the end of ExecuteStartMonitoringCommand.
        /// </summary>
        public event Action CallMonitorStarted;

        #endregion

        #region CallMonitorStopped

        /// <summary>
        /// Raised at the end of ExecuteStopMonitoringCommand.
        /// </summary>
        public event Action CallMonitorStopped;

        #endregion

        #region ICommand StartMonitoringCommand

        /// <summary>
        /// The bool command parameter becomes pSaveSettings. CanExecute ignores the parameter and
        /// allows starting only while monitoring is inactive and no source is busy.
        /// </summary>
        public ICommand StartMonitoringCommand
        {
            get
            {
                return m_StartMonitoringCommand ?? (m_StartMonitoringCommand = new DelegateCommand<bool>(
                    ExecuteStartMonitoringCommand,
                   param => CanExecuteStartMonitoringCommand()));
            }
        }

        private bool CanExecuteStartMonitoringCommand()
        {
            if (IsMonitoringActive) return false;

            if (IsTapiBusy) return false;

            if (IsNcidBusy) return false;

            if (IsComBusy) return false;

            return true;
        }

        /// <summary>
        /// Starts MonitorControl and records the active flag in the settings model. It saves the
        /// settings only when asked, marks the tray icon Ready, then sets the property and raises
        /// the event. Resume after suspend passes false, so nothing is saved.
        /// </summary>
        private void ExecuteStartMonitoringCommand(bool pSaveSettings)
        {
            MonitorControl.StartCallMonitor();

            SettingPlugInRepository.UpdateSettings<ApplicationSettingsPlugInSettingModel>(model =>
                model.IsMonitoringActive = true);
            
            if (pSaveSettings)
            {
                GeneralPlugInSettings.Default.Save();
            }

            WindowHelper.Instance.SetTrayIconStatus(WindowHelper.TrayIconStatus.Ready);

            IsMonitoringActive = true;
            
            if (CallMonitorStarted != null)
            {
                CallMonitorStarted();
            }
        }

        #endregion

        #region ICommand StopMonitoringCommand

        public ICommand StopMonitoringCommand
        {
            get
            {
                return m_StopMonitoringCommand ?? (m_StopMonitoringCommand = new DelegateCommand<bool>(
                    ExecuteStopMonitoringCommand,
                   param => CanExecuteStopMonitoringCommand()));
            }
        }

        /// <summary>
        /// Stopping is allowed only while monitoring is active and no source is busy.
        /// </summary>
        private bool CanExecuteStopMonitoringCommand()
        {
            if (!IsMonitoringActive) return false;

            if (IsTapiBusy) return false;

            if (IsNcidBusy) return false;

            if (IsComBusy) return false;

            return true;
        }

        /// <summary>
        /// Current calls are disposed before MonitorControl is stopped.
        /// </summary>
        private void ExecuteStopMonitoringCommand(bool pSaveSettings)
        {
            DataRepository.DisposeCurrentCalls();

            MonitorControl.StopCallMonitor();
            
            // The tray icon is set to Off only once the main window exists and is initialized.
            if (System.Windows.Application.Current.MainWindow != null
                && System.Windows.Application.Current.MainWindow.IsInitialized)
            {
                WindowHelper.Instance.SetTrayIconStatus(WindowHelper.TrayIconStatus.Off);
            }

            // The active flag is cleared in the settings model but written to storage only when
            // pSaveSettings is true.
            SettingPlugInRepository.UpdateSettings<ApplicationSettingsPlugInSettingModel>(
                model => model.IsMonitoringActive = false);

            if (pSaveSettings)
            {
                GeneralPlugInSettings.Default.Save();
            }

            IsMonitoringActive = false;

            if (CallMonitorStopped != null)
            {
                CallMonitorStopped();
            }
        }
        #endregion

        #region MonitoringStates

        /// <summary>
        /// Per-source lifecycle used by UpdateMonitoringState. Active has value 0, so it is also
        /// the default for any state field not yet set.
        /// </summary>
        public enum MonitoringStates
        {
            Active = 0,
            Activating = 1,
            Failed = 2,
            Deactivating = 3,
            Inactive = 4
        }

        #endregion
    }
}
