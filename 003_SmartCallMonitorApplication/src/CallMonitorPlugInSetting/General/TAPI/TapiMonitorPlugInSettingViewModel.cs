/*
 * A settings view model for a call monitor plug-in that works through TAPI lines. Most properties
 * read and write fields on the TapiMonitorPlugInSettingModel held in m_Model, and raise a change
 * notification only when the value really changes. Two line-selection lists are kept in this class
 * instead. LoadData copies the lines that CallMonitorManager currently reports into the model,
 * then subscribes to keep them in step. IsValid and the string indexer range-check the restart and
 * sleep intervals, and SanitizeData turns off an enabled feature whose interval fails its check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows;
using System.Collections.ObjectModel;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using TAPI3Lib;
using JulMar.Atapi;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using Jam.ExtensionMethods;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI
{
    /// <summary>
    /// Every model-backed accessor casts m_Model to TapiMonitorPlugInSettingModel; both
    /// constructors accept only that model type.
    /// </summary>
    public class TapiMonitorPlugInSettingViewModel : GeneralPlugInSettingViewModelBase, ITapiMonitorPlugInSetting
    {
        public string Common_PhonePrefix
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix; }
            set
            {
                // Returning early when the value is unchanged skips a redundant notification. The
                // same guard is what lets the direction setters below call each other without
                // looping.
                if (((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix = value;
                OnPropertyChanged(() => Common_PhonePrefix);
            }
        }

        public string Common_PhonePrefix_ForOutgoingCalls
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix_ForOutgoingCalls; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix_ForOutgoingCalls == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix_ForOutgoingCalls = value;
                OnPropertyChanged(() => Common_PhonePrefix_ForOutgoingCalls);
            }
        }

        public string Common_PhonePrefix_RemoveOnOutgoingCalls
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix_RemoveOnOutgoingCalls; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix_RemoveOnOutgoingCalls == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).Common_PhonePrefix_RemoveOnOutgoingCalls = value;
                OnPropertyChanged(() => Common_PhonePrefix_RemoveOnOutgoingCalls);
            }
        }

        public bool Main_RestartTimer_Enabled
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).Main_RestartTimer_Enabled; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).Main_RestartTimer_Enabled == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).Main_RestartTimer_Enabled = value;
                OnPropertyChanged(() => Main_RestartTimer_Enabled);
            }
        }
        public int Main_RestartTimer_Interval
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).Main_RestartTimer_Interval; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).Main_RestartTimer_Interval == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).Main_RestartTimer_Interval = value;
                OnPropertyChanged(() => Main_RestartTimer_Interval);
            }
        }

        public bool Main_SleepOnLineInit_Enabled
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).Main_SleepOnLineInit_Enabled; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).Main_SleepOnLineInit_Enabled == value)
                    return;
                          
                ((TapiMonitorPlugInSettingModel)m_Model).Main_SleepOnLineInit_Enabled = value;
                OnPropertyChanged(() => Main_SleepOnLineInit_Enabled);
            }
        }

        /// <summary>
        /// Unlike the other numeric settings, this is a decimal. The indexer turns it into text
        /// with ToString before it checks the range.
        /// </summary>
        public decimal TAPI_SleepOnLineInit
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TAPI_SleepOnLineInit; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TAPI_SleepOnLineInit == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TAPI_SleepOnLineInit = value;
                OnPropertyChanged(() => TAPI_SleepOnLineInit);
            }
        }

        public int MaxTapiInitRetries
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).MaxTapiInitRetries; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).MaxTapiInitRetries == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).MaxTapiInitRetries = value;
                OnPropertyChanged(() => MaxTapiInitRetries);
            }
        }

        public int TapiSleepBeforeTapiInitRetry
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TapiSleepBeforeTapiInitRetry; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TapiSleepBeforeTapiInitRetry == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TapiSleepBeforeTapiInitRetry = value;
                OnPropertyChanged(() => TapiSleepBeforeTapiInitRetry);
            }
        }

        public bool TAPI_IsIncoming_Selected
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsIncoming_Selected; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsIncoming_Selected == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsIncoming_Selected = value;

                // This keeps the three direction flags mutually exclusive, but only when a flag is
                // turned on. Clearing a flag never selects another, so all three can end up false.
                // Example: Both is true and Incoming is set to true. The model gets Incoming=true.
                // Setting Outgoing=false returns at its guard. Both=false is stored and notified
                // without cascading further. Incoming is notified last.
                if (value)
                {
                    TAPI_IsOutgoing_Selected = false;
                    TAPI_IsBoth_Selected = false;
                }

                OnPropertyChanged(() => TAPI_IsIncoming_Selected);
            }
        }

        public bool TAPI_IsOutgoing_Selected
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsOutgoing_Selected; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsOutgoing_Selected == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsOutgoing_Selected = value;

                // The same exclusion rule as TAPI_IsIncoming_Selected, applied to the other two
                // flags.
                if (value)
                {
                    TAPI_IsIncoming_Selected = false;
                    TAPI_IsBoth_Selected = false;
                }

                OnPropertyChanged(() => TAPI_IsOutgoing_Selected);
            }
        }

        public bool TAPI_IsBoth_Selected
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsBoth_Selected; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsBoth_Selected == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TAPI_IsBoth_Selected = value;

                // The same exclusion rule again. The model value is written before the other flags
                // are cleared, and clearing never cascades, so the calls end after one level.
                if (value)
                {
                    TAPI_IsIncoming_Selected = false;
                    TAPI_IsOutgoing_Selected = false;
                }

                OnPropertyChanged(() => TAPI_IsBoth_Selected);
            }
        }

        public int TapiInternalNumbersLength
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TapiInternalNumbersLength; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TapiInternalNumbersLength == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TapiInternalNumbersLength = value;
                OnPropertyChanged(() => TapiInternalNumbersLength);
            }
        }

        
        /// <summary>
        /// This list is held by the view model itself, not the model, and is only swapped by
        /// reference through its property.
        /// </summary>
        private List<String> m_LineForOutgoingCallsSelectLineList;

        public List<String> LineForOutgoingCallsSelectLineList
        {
            get { return m_LineForOutgoingCallsSelectLineList; }
            set
            {
                if (m_LineForOutgoingCallsSelectLineList == value)
                    return;

                m_LineForOutgoingCallsSelectLineList = value;
                OnPropertyChanged(() => LineForOutgoingCallsSelectLineList);
            }
        }
        
        /// <summary>
        /// The line chosen for outgoing calls. The configuration command below can only run when
        /// this line and its TapiLine are both non-null.
        /// </summary>
        public TapiLineAdapter TAPI_LineForOutgoingCalls
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TAPI_LineForOutgoingCalls; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TAPI_LineForOutgoingCalls == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TAPI_LineForOutgoingCalls = value;
                OnPropertyChanged(() => TAPI_LineForOutgoingCalls);
            }
        }

        public TapiLineAdapterList TAPI_AvailableTapiLines
        {
            get { return ((TapiMonitorPlugInSettingModel)m_Model).TAPI_AvailableTapiLines; }
            set
            {
                if (((TapiMonitorPlugInSettingModel)m_Model).TAPI_AvailableTapiLines == value)
                    return;

                ((TapiMonitorPlugInSettingModel)m_Model).TAPI_AvailableTapiLines = value;
                OnPropertyChanged(() => TAPI_AvailableTapiLines);
            }
        }
        
        /// <summary>
        /// Each read converts the model's current list with ToObservableCollection. Edits reach the
        /// model only when a collection is assigned through the setter.
        /// </summary>
        public ObservableCollection<TapiLineAdapter> AvailableTapiLinesCollection
        {
            get { return TAPI_AvailableTapiLines.ToObservableCollection(); }
            set
            {
                TapiLineAdapterList newTAPI_AvailableTapiLines = new TapiLineAdapterList();

                // A null assignment leaves the model with an empty list, not null.
                if( value != null )
                {
                    foreach( TapiLineAdapter line in value )
                    {
                        newTAPI_AvailableTapiLines.Add(line);
                    }
                }
                
                // This goes through the TAPI_AvailableTapiLines setter, so only that property is
                // notified, not AvailableTapiLinesCollection.
                TAPI_AvailableTapiLines = newTAPI_AvailableTapiLines;
            }
        }
        private ICommand m_LineForOutgoingCallsConfigCommand;
        public ICommand LineForOutgoingCallsConfigCommand
        {
            // The command is created on first access and reused after that. Its can-execute check
            // mirrors the null requirements that ExecuteLineForOutgoingCallsConfigCommand relies
            // on.
            get { return m_LineForOutgoingCallsConfigCommand ?? (m_LineForOutgoingCallsConfigCommand = new DelegateCommand(p => ExecuteLineForOutgoingCallsConfigCommand(), p => CanExecuteLineForOutgoingCallsConfigCommand())); }
        }
        private bool CanExecuteLineForOutgoingCallsConfigCommand()
        {
            return TAPI_LineForOutgoingCalls != null && TAPI_LineForOutgoingCalls.TapiLine != null;
        }
        private void ExecuteLineForOutgoingCallsConfigCommand()
        {
            try
            {
                // This passes IntPtr.Zero as the owner window handle and null as the device class.
                TAPI_LineForOutgoingCalls.TapiLine.Config(IntPtr.Zero, null);
            }
            catch (TapiException ex)
            {
                DebugHelper.WriteLine(ex);
                MessageBox.Show("Could not open line configuration for this line.");
            }
        }
        /// <summary>
        /// Attached to each merged adapter in OnAvailableTapiLinesUpdated. It re-notifies the whole
        /// line list so that bindings pick up a change in an adapter's monitoring state.
        /// </summary>
        private void OnMonitoringChanged(object pSender, MonitoringChangedEventArgs pArgs)
        {
            OnPropertyChanged(() => TAPI_AvailableTapiLines);
        }
        
        private List<ITAddress> m_LineSelectionList;
        public List<ITAddress> LineSelectionList
        {
            get { return m_LineSelectionList; }
            set
            {
                if (m_LineSelectionList == value)
                    return;

                m_LineSelectionList = value;
                OnPropertyChanged(() => LineSelectionList);
            }
        }
        public ITapiMonitorPlugInSetting PlugInsInterfaceType { get; set; }
        public TapiMonitorPlugInSettingViewModel(string pListDescription, TapiMonitorPlugInSettingModel pModel) : base(pListDescription, pModel) {}
        /// <summary>
        /// Uses the class description from SettingsResources as the list description.
        /// </summary>
        public TapiMonitorPlugInSettingViewModel(TapiMonitorPlugInSettingModel pModel) : this(SettingsResources.TapiMonitorPlugInSetting_ClassDescription, pModel) {}
        /// <summary>
        /// The current lines are merged first and the update event is subscribed afterwards. This
        /// way the model matches the manager even if no update is ever raised.
        /// </summary>
        protected override void LoadData()
        {
            SectionDescriptionVisability = true;
            SectionDescription = SettingsResources.TapiMonitorPlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.TapiMonitorPlugInSetting_IsCheckedDescription;

            OnAvailableTapiLinesUpdated();
            CallMonitorManager.Instance.AvailableTapiLinesUpdated += OnAvailableTapiLinesUpdated;
        }
        /// <summary>
        /// This merges the manager's line list into the model's own list and keeps the model's
        /// adapters. Example: the manager has A and B and the model has A and C. C is removed if
        /// the manager's list does not contain it. A keeps its adapter but gets the manager's
        /// TapiLine. B is added as a clone.
        /// </summary>
        private void OnAvailableTapiLinesUpdated()
        {
            // remove all lines that are no longer available
            TAPI_AvailableTapiLines.RemoveAll(adapter => !(CallMonitorManager.Instance.AvailableTapiLines.Contains(adapter)));

            // update all available lines
            foreach (TapiLineAdapter line in CallMonitorManager.Instance.AvailableTapiLines)
            {
                var adapter = TAPI_AvailableTapiLines.Find(l => l.PermanentId == line.PermanentId);
                if (adapter == null)
                {
                    // New lines are added as clones, not the manager's instances, so settings
                    // stored on the model's adapters belong to the model.
                    adapter = line.CloneAdapter();
                    TAPI_AvailableTapiLines.Add(adapter);
                }
                else
                {
                    // An existing adapter keeps its own state and only gets the current TapiLine
                    // object from the manager.
                    adapter.TapiLine = line.TapiLine;
                }

                // Both new and existing adapters are subscribed on every update.
                adapter.MonitoringChanged += OnMonitoringChanged;
            }

            OnPropertyChanged(() => TAPI_AvailableTapiLines);
            // AvailableTapiLinesCollection is derived from TAPI_AvailableTapiLines, so it needs
            // its own notification when the list changes in place.
            OnPropertyChanged(() => AvailableTapiLinesCollection);
        }

        /// <summary>
        /// Each check treats a null indexer result as valid. The indexer in this class returns null
        /// for the two phone-prefix keys and "TapiLineForOutgoingCalls", so only the two interval
        /// checks can make this return false.
        /// </summary>
        public override bool IsValid()
        {
            var isPhonePrefixValid = this["Common_PhonePrefix"] == null;
            var isPhonePrefixForOutgoingCallsValid = this["Common_PhonePrefix_ForOutgoingCalls"] == null;
            var isTapiLineForOutgoingCallsValid = this["TapiLineForOutgoingCalls"] == null;

            return isPhonePrefixValid && isPhonePrefixForOutgoingCallsValid && IsTapiInitalizationPauseWhenIntializeValid() && IsTapiInitalizationReintalizeTapiValid() && isTapiLineForOutgoingCallsValid;
        }

        /// <summary>
        /// An out-of-range sleep value counts only while the feature is enabled. Example:
        /// TAPI_SleepOnLineInit=0 is invalid with Main_SleepOnLineInit_Enabled=true and accepted
        /// with it false.
        /// </summary>
        private bool IsTapiInitalizationPauseWhenIntializeValid()
        {
            bool isSleepOnLineInitIntervalValid = this["TapiInitalizationReintalizeTapiTime"] == null;
            return (!Main_SleepOnLineInit_Enabled || isSleepOnLineInitIntervalValid);
        }

        /// <summary>
        /// The same rule applies to the restart timer. Example: an interval of 2500 fails the
        /// 1–2000 check only while Main_RestartTimer_Enabled is true.
        /// </summary>
        private bool IsTapiInitalizationReintalizeTapiValid()
        {
            bool isRestartTimerIntervalValid = this["m_Main_RestartTimer_Interval"] == null;
            return (!Main_RestartTimer_Enabled || isRestartTimerIntervalValid);
        }

        /// <summary>
        /// Each invalid feature is disabled, not corrected. The out-of-range number stays in the
        /// model, and the setting passes validation afterwards.
        /// </summary>
        protected override void SanitizeData()
        {
            if (!IsTapiInitalizationPauseWhenIntializeValid())
                SanitizeTapiInitalizationPauseWhenIntialize();

            if (!IsTapiInitalizationReintalizeTapiValid())
                SanitizeTapiInitalizationReintalizeTapi();
        }

        private void SanitizeTapiInitalizationPauseWhenIntialize()
        {
            // Goes through the property setter, so bindings are notified that the checkbox
            // changed.
            this.Main_SleepOnLineInit_Enabled = false;
        }

        private void SanitizeTapiInitalizationReintalizeTapi()
        {
            this.Main_RestartTimer_Enabled = false;
        }

        /// <summary>
        /// Returns an error text for a known key whose value fails its check, and null otherwise.
        /// Keys that are not listed always count as valid.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "m_Main_RestartTimer_Interval":
                        // The key is "m_Main_RestartTimer_Interval", not the property name.
                        // IsTapiInitalizationReintalizeTapiValid looks it up under this exact
                        // string.
                        return ViewModelValidation.ValidateNumberInRange(Main_RestartTimer_Interval.ToString(), 1, 2000);
                    case "TapiInitalizationReintalizeTapiTime":
                        // The decimal is checked through its string form against the same 1–2000
                        // bounds as the restart timer.
                        return ViewModelValidation.ValidateNumberInRange(TAPI_SleepOnLineInit.ToString(), 1, 2000);
                    default:
                        return null;
                }
            }
        }
    }
}
