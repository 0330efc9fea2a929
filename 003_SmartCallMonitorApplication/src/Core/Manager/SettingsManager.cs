/*
 * Pushes edited settings from a settings repository into the running call monitor.
 * HandleChangedSettings checks five category flags (action, general, journal, lookup, missed
 * calls). For each changed category it sends every list entry through an On…SettingChanged method,
 * which sanitizes the entry and dispatches on its runtime type to an Update… method. Those methods
 * copy values into static and instance members of CallMonitorManager, into OutlookHelper,
 * GoogleHelper and TapiNumberParser, and into plugin objects found by type in the MonitorControl
 * plugin lists. Each plugin's activation flag decides whether it is started, stopped or marked
 * active. SettingsRepository must be assigned before HandleChangedSettings is called.
 */
using System;
using System.IO;
using System.Windows;

using Google.GData.Client;
using CallMonitorControl.CallPluginWrapper;
using CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser;
using SmartCallMonitorApplication.GUI.PopUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts;
using SmartCallMonitorApplication.GUI.LogWindow;
using SmartCallMonitorApplication.Core.Settings;

namespace SmartCallMonitorApplication.Core.Manager
{
    /// <summary>
    /// Holds no settings of its own. It reads models from SettingsRepository and writes them into
    /// the live objects of the call monitor, so it must run after the user has edited and confirmed
    /// settings.
    /// </summary>
    class SettingsManager
    {
        /// <summary>
        /// Assigned from outside after construction; HandleChangedSettings dereferences it
        /// unconditionally, so it must be set before the first call.
        /// </summary>
        public SettingPlugInRepository SettingsRepository { get; set; }
        /// <summary>
        /// Used only by UpdatePopupAndSoundSettings, to set how long call pop-ups stay visible.
        /// </summary>
        private PopUpNotificationViewModel m_PopUpNotificationViewModel;

        /// <summary>
        /// The pop-up view model is passed in rather than looked up, so the pop-up interval lands
        /// on the same instance the caller shows.
        /// </summary>
        public SettingsManager(PopUpNotificationViewModel pNotificationVM)
        {
            m_PopUpNotificationViewModel = pNotificationVM;
        }

        /// <summary>
        /// Categories are applied in a fixed order: action, general, journal, lookup, missed calls.
        /// Within a category, entries are applied in list order. A category whose changed flag is
        /// false is skipped entirely, even if its list holds models.
        /// </summary>
        public void HandleChangedSettings()
        {
            // The flag is compared with true explicitly. If the flag is a nullable bool, null
            // counts as unchanged.
            if (SettingsRepository.ActionSettingsChanged == true)
            {
                foreach (ActionPlugInSettingModelBase entry in SettingsRepository.ActionPlugInSettingList)
                {
                    OnActionSettingChanged(entry);
                }
            }

            // General settings include application settings, which start or stop monitoring, and
            // the COM, NCID and TAPI monitor plugins.
            if (SettingsRepository.GeneralSettingsChanged == true)
            {
                foreach (GeneralPlugInSettingModelBase entry in SettingsRepository.GeneralPlugInSettingList)
                {
                    OnGeneralSettingChanged(entry);
                }
            }
            
            if (SettingsRepository.JournalSettingsChanged == true)
            {
                foreach (JournalPlugInSettingModelBase entry in SettingsRepository.JournalPlugInSettingList)
                {
                    OnJournalSettingChanged(entry);
                }
            }
            
            if (SettingsRepository.LookupSettingsChanged == true)
            {
                foreach (LookUpPlugInSettingModelBase entry in SettingsRepository.LookupPlugInSettingList)
                {
                    OnLookupSettingChanged(entry);
                }
            }
            
            if (SettingsRepository.MissedCallsSettingsChanged == true)
            {
                foreach (MissedCallsPlugInSettingModelBase entry in SettingsRepository.MissedCallsPlugInSettingList)
                {
                    OnMissedCallsSettingChanged(entry);
                }
            }

            // Called once at the end, whether or not any category was flagged, so the repository
            // is always told that the apply step finished.
            SettingsRepository.SettingsAppliedOrCanceled();
        }

        #region I. Action

        /// <summary>
        /// The same pattern is used by all five dispatchers. The model's view model, if any,
        /// sanitizes its data first, then the model's runtime type picks the update method. A model
        /// of a type not listed here is sanitized but otherwise ignored.
        /// </summary>
        private void OnActionSettingChanged(ActionPlugInSettingModelBase pModel)
        {
            if (pModel.ViewModel != null)
            {
                // Sanitizing runs before any value is read, so the update methods below see
                // corrected values. Models without a view model are applied as they are.
                pModel.ViewModel.CheckValidAndSanitizeData();
            }

            if (pModel is ExternalApplicationSettingsPlugInSettingModel)
            {
                UpdateExternalApplicationSettings(pModel as ExternalApplicationSettingsPlugInSettingModel);
            }
            else if (pModel is OutlookPlugInSettingModel)
            {
                UpdateOutlookSettings(pModel as OutlookPlugInSettingModel);
            }
            else if (pModel is WebSearchPlugInSettingModel)
            {
                UpdateWebSearchSettings(pModel as WebSearchPlugInSettingModel);
            }
            else if (pModel is OutlookJournalActionPlugInSettingModel)
            {
                UpdateOutlookJournalActionSettings(pModel as OutlookJournalActionPlugInSettingModel);
            }
            else if (pModel is OutlookMailActionPlugInSettingModel)
            {
                UpdateOutlookMailActionSettings(pModel as OutlookMailActionPlugInSettingModel);
            }
            else if (pModel is OutlookTaskActionPlugInSettingModel)
            {
                UpdateOutlookTaskActionSettings(pModel as OutlookTaskActionPlugInSettingModel);
            }
        }

        /// <summary>
        /// The three external application values are stored on CallMonitorManager statics first.
        /// The readability check afterwards only decides IsExternalApplicationExecutable.
        /// </summary>
        private void UpdateExternalApplicationSettings(ExternalApplicationSettingsPlugInSettingModel pModel)
        {
            CallMonitorManager.ExternalApplicationPath = pModel.Action_ExternalApplication_Path;
            CallMonitorManager.ExternalApplicationParams = pModel.Action_ExternalApplication_Parameter;
            CallMonitorManager.ExternalApplicationConditions = pModel.Action_ExternalApplication_Condition;

            // A null or empty path gives false without touching the file system. Otherwise the
            // result is whether the file exists, for example false for a path to a deleted
            // program.
            bool isExecutable = (String.IsNullOrEmpty(CallMonitorManager.ExternalApplicationPath)) ? false : File.Exists(CallMonitorManager.ExternalApplicationPath);
            
            if (isExecutable == true)
            {
                try
                {
                    // Opens the file read-only and closes it at once, as a probe for access. Any
                    // exception is caught and written to the debug log with the path and message.
                    using (File.Open(CallMonitorManager.ExternalApplicationPath, FileMode.Open, FileAccess.Read))
                    {
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine("SettingsManager: File \"" + CallMonitorManager.ExternalApplicationPath + "\" could not be opened!");
                    DebugHelper.WriteLine(ex.Message);
                }
            }

            // Set last, after the path has been stored, so the flag always describes the path
            // currently held in CallMonitorManager.ExternalApplicationPath.
            CallMonitorManager.IsExternalApplicationExecutable = isExecutable;
        }

        /// <summary>
        /// The folder path and the write-back switch go to the monitor control. Writing new
        /// contacts to Outlook follows the plugin's activation flag directly.
        /// </summary>
        private void UpdateOutlookSettings(OutlookPlugInSettingModel pModel)
        {
            CallMonitorManager.Instance.MonitorControl.OutlookContactFolderPath = pModel.Outlook_Select_Folder;
            CallMonitorManager.Instance.MonitorControl.WriteNewContactsToOutlook = pModel.IsPlugInSettingActivated;
        }

        private void UpdateWebSearchSettings(WebSearchPlugInSettingModel pModel)
        {
            // Only the URL is taken over. Activation of the web search model is not evaluated
            // here.
            CallMonitorManager.WebSearchUrl = pModel.WebSearchURL;
        }

        /// <summary>
        /// Action templates for journal, mail and task go to the shared OutlookHelper singleton.
        /// The journal and missed-call plugins further down get their own templates on their plugin
        /// instances instead.
        /// </summary>
        private void UpdateOutlookJournalActionSettings(OutlookJournalActionPlugInSettingModel pModel)
        {
            OutlookHelper.Instance.JournalSubjectTemplate = pModel.JournalTitle;
            OutlookHelper.Instance.JournalBodyTemplate = pModel.JournalBody;
            OutlookHelper.Instance.JournalGroupTemplate = pModel.JournalGroup;
        }

        private void UpdateOutlookMailActionSettings(OutlookMailActionPlugInSettingModel pModel)
        {
            OutlookHelper.Instance.MailSubjectTemplate = pModel.MailSubject;
            OutlookHelper.Instance.MailBodyTemplate = pModel.MailBody;
            OutlookHelper.Instance.MailRecipientTemplate = pModel.MailRecipient;
        }

        private void UpdateOutlookTaskActionSettings(OutlookTaskActionPlugInSettingModel pModel)
        {
            OutlookHelper.Instance.TaskTitleTemplate = pModel.TaskTitle;
            OutlookHelper.Instance.TaskContentTemplate = pModel.TaskBody;
            // For tasks, the reminder switch is a plain bool rather than a template.
            OutlookHelper.Instance.IsTaskReminderSet = pModel.IsTaskReminderSet;
        }

        #endregion

        #region II. General

        /// <summary>
        /// Dispatches application settings and the three call source plugins (COM modem, NCID,
        /// TAPI) in the same sanitize-then-dispatch way as the action settings.
        /// </summary>
        private void OnGeneralSettingChanged(GeneralPlugInSettingModelBase pModel)
        {
            if (pModel.ViewModel != null)
            {
                pModel.ViewModel.CheckValidAndSanitizeData();
            }

            if (pModel is ApplicationSettingsPlugInSettingModel)
            {
                UpdateApplicationSettings(pModel as ApplicationSettingsPlugInSettingModel);
            }
            else if (pModel is ComMonitorPlugInSettingModel)
            {
                UpdateComMonitorSettings(pModel as ComMonitorPlugInSettingModel);
            }
            else if (pModel is NcidMonitorPlugInSettingModel)
            {
                UpdateNcidMonitorSettings(pModel as NcidMonitorPlugInSettingModel);
            }
            else if (pModel is TapiMonitorPlugInSettingModel)
            {
                UpdateTapiMonitorSettings(pModel as TapiMonitorPlugInSettingModel);
            }
        }

        /// <summary>
        /// Three effects, in order: the autostart registry entry, the Outlook contact refresh
        /// flags, and starting or stopping monitoring.
        /// </summary>
        private void UpdateApplicationSettings(ApplicationSettingsPlugInSettingModel pModel)
        {
            // Update registry - add / remove from autostart
            try
            {
                // Opens the per-user Run key with write access. Entries there are launched by
                // Windows at logon.
                Microsoft.Win32.RegistryKey rkAutoStart = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);

                if (pModel.Main_StartMonitoringOnStartup == true)
                {
                    // The value name comes from the resources. The value data is the executable
                    // folder joined with the file name SmartCallMonitor.exe by a backslash.
                    rkAutoStart.SetValue((Properties.Resources.ResourceManager.GetString("SmartCallMonitor")), (SettingsHelper.ExecutablePath + "\\SmartCallMonitor.exe"));
                }
                else
                {
                    // Passing false means a missing value is not an error, so disabling autostart
                    // twice is harmless.
                    rkAutoStart.DeleteValue(Properties.Resources.ResourceManager.GetString("SmartCallMonitor"), false);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only missing registry permission is caught and shown to the user. The remaining
                // settings below are still applied after the message.
                MessageBox.Show(GUI.SettingsDialog.SettingsResources.Settings_UnauthorizedRegistryAccess);
            }

            // Update Outlook Contacts on start
            CallMonitorManager.UpdateOlContactsOnAppStart = pModel.UpdateOlContactsOnAppStart;
            // Both Outlook refresh switches are stored on CallMonitorManager statics and read
            // elsewhere.
            CallMonitorManager.UpdateOlContactsOnOlItemChanges = pModel.UpdateOlContactsOnOlItemChange;
            
            // Check if we should start directly on application start
            if (pModel.IsMonitoringActive == true)
            {
                // Runs on every apply of application settings, not only at program start. Saving
                // settings with monitoring active therefore executes the start command again.
                CallMonitorManager.Instance.StartMonitoringCommand.Execute(true);
            }
            else
            {
                // Likewise, saving with monitoring inactive executes the stop command.
                CallMonitorManager.Instance.StopMonitoringCommand.Execute(true);
            }
        }

        /// <summary>
        /// The COM, NCID and TAPI updates share one shape. They find the single wrapper of the
        /// matching type, copy connection values, then shut down or initialise the wrapper
        /// depending on its current Active state and the model's activation flag.
        /// </summary>
        private void UpdateComMonitorSettings(ComMonitorPlugInSettingModel pModel)
        {            
            // List.Find returns the first wrapper whose runtime type matches, so only one COM
            // modem wrapper is configured.
            COMModemCallWrapper plugin = (COMModemCallWrapper)CallMonitorManager.Instance.MonitorControl.WrapperPluginList.Find(wrapper => wrapper is COMModemCallWrapper);

            // Update basic stuff
            plugin.COMPort = pModel.COM_Port;
            // Port and init string are assigned before the init branch below, so a wrapper
            // activated in this call is initialised with the new values.
            plugin.InitString = pModel.COM_InitalisationString;

            // Shutdown control
            if (plugin.Active == true && pModel.IsPlugInSettingActivated == false)
            {
                plugin.ShutdownMonitorOnAllLines();
                // Active is cleared after shutdown. This lets the next if see false, but that
                // branch also needs the model activated, so a deactivated plugin stays down.
                plugin.Active = false;
            }

            // Init control
            if (plugin.Active == false && pModel.IsPlugInSettingActivated == true)
            {
                // Runs only on a transition from inactive to activated. If the wrapper is already
                // active and stays activated, neither branch runs and the lines are not
                // reinitialised.
                plugin.InitMonitorOnAllLines();
                plugin.Active = true;
            }
        }

        private void UpdateNcidMonitorSettings(NcidMonitorPlugInSettingModel pModel)
        {
            // Same lookup by type as the COM wrapper; the first NCID wrapper in the list is used.
            NCIDCallWrapper plugin = (NCIDCallWrapper)CallMonitorManager.Instance.MonitorControl.WrapperPluginList.Find(wrapper => wrapper is NCIDCallWrapper);

            // Update basic stuff
            plugin.Timeout = (Int32)pModel.NcidTimeoutTime;
            // Server address and port are set before the init branch, so a newly activated NCID
            // connection uses them.
            plugin.NcidServer = pModel.NcidServerIpAddress;
            // The model values are cast to Int32, as is the timeout above.
            plugin.NcidPort = (Int32)pModel.NcidServerPort;

            // Shutdown control
            if (plugin.Active == true && pModel.IsPlugInSettingActivated == false)
            {
                plugin.ShutdownMonitorOnAllLines();
                plugin.Active = false;
            }

            // Init control
            if (plugin.Active == false && pModel.IsPlugInSettingActivated == true)
            {
                plugin.InitMonitorOnAllLines();
                plugin.Active = true;
            }
        }

        /// <summary>
        /// Unlike the COM and NCID updates, some TAPI values are assigned after the init step. The
        /// call type filter, line init delay, phone prefixes and per-line monitoring flags are set
        /// once the wrapper has already been started.
        /// </summary>
        private void UpdateTapiMonitorSettings(TapiMonitorPlugInSettingModel pModel)
        {
            TAPICallWrapper plugin = (TAPICallWrapper)CallMonitorManager.Instance.MonitorControl.WrapperPluginList.Find(wrapper => wrapper is TAPICallWrapper);

            // update the max TAPI internal numbers length if changed
            if (TapiNumberParser.Instance.MaxLengthInternalNumbers != pModel.TapiInternalNumbersLength)
                TapiNumberParser.Instance.MaxLengthInternalNumbers = pModel.TapiInternalNumbersLength;

            // The model holds minutes; the wrapper expects milliseconds. For example, 5 minutes
            // gives 5 * 60 * 1000 = 300000 ms.
            plugin.RestartIntervalMs = pModel.Main_RestartTimer_Interval * 60 * 1000;
            plugin.RestartEnabled = pModel.Main_RestartTimer_Enabled;
            plugin.MaxRetries = pModel.MaxTapiInitRetries;
            // Retry count and retry sleep are set before InitMonitorOnAllLines, so initialisation
            // in this call already uses them.
            plugin.SleepBeforeRetry = pModel.TapiSleepBeforeTapiInitRetry;

            // Shutdown control
            if (plugin.Active == true && pModel.IsPlugInSettingActivated == false)
            {
                plugin.ShutdownMonitorOnAllLines();
                plugin.Active = false;
            }

            // Init control
            if (plugin.Active == false && pModel.IsPlugInSettingActivated == true)
            {
                plugin.InitMonitorOnAllLines();
                plugin.Active = true;
            }

            // Update basic stuff
            if (pModel.TAPI_IsBoth_Selected)
                plugin.CallTypesToHandle = Models.CallInfo.CallType.All;
            else
            {
                // Handles the case where "both" is not selected. The incoming choice maps to
                // Inbound plus Internal, and the outgoing choice maps to External plus Outbound.
                // The outgoing check runs second, so its value is the one kept when both flags are
                // set. When neither is set, the previous filter stays.
                if (pModel.TAPI_IsIncoming_Selected)
                    plugin.CallTypesToHandle = Models.CallInfo.CallType.Inbound | Models.CallInfo.CallType.Internal;

                if (pModel.TAPI_IsOutgoing_Selected)
                    plugin.CallTypesToHandle = Models.CallInfo.CallType.External | Models.CallInfo.CallType.Outbound;
            }

            // When the delay is disabled, 0 is stored. Otherwise the model value is cast to int,
            // for example 2000 stays 2000.
            if (pModel.Main_SleepOnLineInit_Enabled == false)
                plugin.SleepOnLineInit = 0;
            else
                plugin.SleepOnLineInit = (int)pModel.TAPI_SleepOnLineInit;

            // Three prefix strings go to the manager: one stripped from caller numbers, one added
            // to outgoing numbers, one removed from outgoing numbers.
            CallMonitorManager.Instance.PhonePrefixToRemoveFromCaller = pModel.Common_PhonePrefix;
            CallMonitorManager.Instance.PhonePrefixToAddForOutgoing = pModel.Common_PhonePrefix_ForOutgoingCalls;
            CallMonitorManager.Instance.PhonePrefixToRemoveFromOutgoing = pModel.Common_PhonePrefix_RemoveOnOutgoingCalls;

            // Copies each line's Monitoring flag from the model's line list to the manager's own
            // line objects, matched by PermanentId. Model lines with no matching manager line are
            // skipped. Manager lines absent from the model keep their flag. If the manager has no
            // line list, nothing is copied.
            if (CallMonitorManager.Instance.AvailableTapiLines != null)
            {
                foreach (TapiLineAdapter line in pModel.TAPI_AvailableTapiLines)
                {
                    TapiLineAdapter tapiLine = CallMonitorManager.Instance.AvailableTapiLines.Find(p => p.PermanentId == line.PermanentId);

                    if (tapiLine != null)
                    {
                        tapiLine.Monitoring = line.Monitoring;
                    }
                }
            }

            // Re-resolves the selected outgoing line against the model's own line list by
            // PermanentId. If no line matches, the selection becomes null and the next block is
            // skipped.
            if (pModel.TAPI_LineForOutgoingCalls != null)
            {
                pModel.TAPI_LineForOutgoingCalls = pModel.TAPI_AvailableTapiLines.Find(line => line.PermanentId == pModel.TAPI_LineForOutgoingCalls.PermanentId);
            }

            if (pModel.TAPI_LineForOutgoingCalls != null)
            {
                // Looks up the manager's line with the same PermanentId. If none exists, the
                // previously assigned outgoing line stays in place.
                TapiLineAdapter l = CallMonitorManager.Instance.AvailableTapiLines.Find(line => line.PermanentId == pModel.TAPI_LineForOutgoingCalls.PermanentId);

                if (l != null)
                {
                    // TAPI_LineForOutgoingCalls is a clone, but we need a member of *our* TAPIControl
                    CallMonitorManager.Instance.TapiLineForOutgoingCalls = l;
                }
            }
        }

        #endregion

        #region III. Journal

        /// <summary>
        /// Dispatches journal models: Outlook journal, pop-up and sound, text file, and address
        /// book writing.
        /// </summary>
        private void OnJournalSettingChanged(JournalPlugInSettingModelBase pModel)
        {
            if (pModel.ViewModel != null)
            {
                pModel.ViewModel.CheckValidAndSanitizeData();
            }

            if (pModel is OutlookJournalPlugInSettingModel)
            {
                UpdateOutlookJournalSettings(pModel as OutlookJournalPlugInSettingModel);
            }
            else if (pModel is PopUpAndSoundPlugInSettingModel)
            {
                UpdatePopupAndSoundSettings(pModel as PopUpAndSoundPlugInSettingModel);
            }
            else if (pModel is TextFilePlugInSettingModel)
            {
                UpdateTextFileSettings(pModel as TextFilePlugInSettingModel);
            }
            else if (pModel is WriteInAddressbookPlugInSettingModel)
            {
                UpdateWriteAddressbookSettings(pModel as WriteInAddressbookPlugInSettingModel);
            }
        }

        /// <summary>
        /// The Outlook journal is optional in the plugin list. When it is missing, the model is
        /// ignored without error.
        /// </summary>
        private void UpdateOutlookJournalSettings(OutlookJournalPlugInSettingModel pModel)
        {
            OutlookJournal plugin = (OutlookJournal)CallMonitorManager.Instance.MonitorControl.JournalPluginList.Find(pJournal => pJournal is OutlookJournal);

            if (plugin != null)
            {
                // Templates are copied only when the journal is activated, right before
                // StartJournal. A deactivated journal keeps its old templates while stopped.
                if (pModel.IsPlugInSettingActivated)
                {
                    plugin.JournalSubjectTemplate = pModel.OutlookJournal_Subject;
                    plugin.JournalGroupTemplate = pModel.OutlookJournal_JournalGroup;
                    plugin.JournalBodyTemplate = pModel.OutlookJournal_JournalContent;

                    plugin.StartJournal();
                }
                else
                {
                    plugin.StopJournal();
                }
            }
        }

        /// <summary>
        /// Sound settings are applied only when the sound control feature is available. Pop-up
        /// settings are applied in every case.
        /// </summary>
        private void UpdatePopupAndSoundSettings(PopUpAndSoundPlugInSettingModel pModel)
        {
            // Check if sound control feature is available
            if (CallMonitorManager.SoundControlEnabled == true)
            {
                // Playing a system sound and muting sound during calls are two independent
                // switches on the monitor control.
                CallMonitorManager.Instance.MonitorControl.PlaySystemSoundOnCall = pModel.Sound_PlaySystemSoundOnIncomingCall_Enabled;
                CallMonitorManager.Instance.MonitorControl.MuteSoundOnCall = pModel.Sound_MuteSystemSoundOnCalls_Enabled;
            }

            // Enables or disables pop-ups globally on the manager.
            CallMonitorManager.Instance.IsPopupOnCallEnabled = pModel.PopUp_Enabled;

            // Popup always needs a value
            m_PopUpNotificationViewModel.ShowingInterval = pModel.PopUp_ShowingInterval;
        }

        /// <summary>
        /// The file name and row content are assigned before StartJournal, so a journal started
        /// here writes with the new values.
        /// </summary>
        private void UpdateTextFileSettings(TextFilePlugInSettingModel pModel)
        {
            TextCallJournal plugin = (TextCallJournal)CallMonitorManager.Instance.MonitorControl.JournalPluginList.Find(pJournal => pJournal is TextCallJournal);

            plugin.FileName = pModel.TextFile_Path;
            plugin.Content = pModel.TextFile_Row;

            // The activation flag maps directly to starting or stopping the text journal on every
            // apply, even when it was already in that state.
            if (pModel.IsPlugInSettingActivated)
            {
                plugin.StartJournal();
            }
            else
            {
                plugin.StopJournal();
            }
        }

        private void UpdateWriteAddressbookSettings(WriteInAddressbookPlugInSettingModel pModel)
        {
        }

        #endregion

        #region IV. LookUp

        /// <summary>
        /// Dispatches lookup models: database, Google contacts, no-lookup rules, online services
        /// and Outlook contacts.
        /// </summary>
        private void OnLookupSettingChanged(LookUpPlugInSettingModelBase pModel)
        {
            if (pModel.ViewModel != null)
            {
                pModel.ViewModel.CheckValidAndSanitizeData();
            }

            if (pModel is DatabasePlugInSettingModel)
            {
                UpdateDatabaseSettings(pModel as DatabasePlugInSettingModel);
            }
            else if (pModel is GoogleContactsPlugInSettingModel)
            {
                UpdateGoogleContactSettings(pModel as GoogleContactsPlugInSettingModel);
            }
            else if (pModel is NoLookUpPlugInSettingModel)
            {
                UpdateNoLookupSettings(pModel as NoLookUpPlugInSettingModel);
            }
            else if (pModel is OnlinePlugInSettingModel)
            {
                UpdateOnlineSettings(pModel as OnlinePlugInSettingModel);
            }
            else if (pModel is OutlookContactsPlugInSettingModel)
            {
                UpdateOutlookContactSettings(pModel as OutlookContactsPlugInSettingModel);
            }
        }

        /// <summary>
        /// The connection string and SQL query are set before Active, so a lookup activated here
        /// uses the new values.
        /// </summary>
        private void UpdateDatabaseSettings(DatabasePlugInSettingModel pModel)
        {
            LookupDatabase plugin = (LookupDatabase)CallMonitorManager.Instance.MonitorControl.LookupPluginList.Find(lookup => lookup is LookupDatabase);

            plugin.ConnectionString = pModel.Plugin_Database_ConnectionString;
            plugin.SqlQuery = pModel.Plugin_Database_SqlQuery;

            plugin.Active = pModel.IsPlugInSettingActivated;
        }

        /// <summary>
        /// Activation is set first and in every case. The Google connection itself is initialised
        /// at most once per run: only when access is authorised, GoogleHelper is not yet
        /// initialised, and stored token parameters exist.
        /// </summary>
        private void UpdateGoogleContactSettings(GoogleContactsPlugInSettingModel pModel)
        {
            LookupGoogleContacts plugin = (LookupGoogleContacts)CallMonitorManager.Instance.MonitorControl.LookupPluginList.Find(lookup => lookup is LookupGoogleContacts);

            plugin.Active = pModel.IsPlugInSettingActivated;

            if (pModel.IsAccessAuthorized == true)
            {
                if (GoogleHelper.Initialized == false)
                {
                    if (pModel.GoogleParameters != null)
                    {
                        // Builds fresh OAuth 2.0 parameters from fixed client values plus the
                        // access and refresh tokens saved in the model. The redirect URI is the
                        // out-of-band form used by installed applications.
                        OAuth2Parameters parameters = new OAuth2Parameters();
                        parameters.ClientId = "<GOOGLE_CLIENT_ID>";
                        parameters.ClientSecret = "<GOOGLE_CLIENT_SECRET>";
                        parameters.RedirectUri = "urn:ietf:wg:oauth:2.0:oob";
                        parameters.Scope = "https://www.google.com/m8/feeds/";

                        parameters.AccessToken = pModel.GoogleParameters.AccessToken;
                        parameters.RefreshToken = pModel.GoogleParameters.RefreshToken;
                    
                        // The call is not awaited, so settings handling continues while the Google
                        // connection initialises. The second argument passes on whether contacts
                        // are imported into the internal store.
                        GoogleHelper.InitAsync(parameters, pModel.ImportContactsToInternal);
                    }
                }
            }
        }

        /// <summary>
        /// Configures the rules under which caller lookup is suppressed: a minimum number length
        /// and/or a call direction.
        /// </summary>
        private void UpdateNoLookupSettings(NoLookUpPlugInSettingModel pModel)
        {
            LookupStopLookup plugin = (LookupStopLookup)CallMonitorManager.Instance.MonitorControl.LookupPluginList.Find(lookup => lookup is LookupStopLookup);

            // Update plugin setting
            plugin.EnableMinLength = pModel.NoLookUp_MinLengthEnabled;
            plugin.MinLengthOfNumber = pModel.NoLookUp_MinLengthOfNumber;

            plugin.EnableCallDirection = pModel.NoLookUp_DisableLookupDirection_Enabled;

            // The direction is stored as an int built from CallType flags. "Both" maps to All.
            // Incoming maps to Inbound, External and Internal together. Outgoing maps to Outbound
            // alone. If none of the three is set, the previous direction stays.
            if (pModel.NoLookUp_IsBoth == true)
            {
                plugin.CallDirection = (int)Models.CallInfo.CallType.All;
            }
            else if (pModel.NoLookUp_IsIncoming == true)
            {
                plugin.CallDirection = (int)(Models.CallInfo.CallType.Inbound | Models.CallInfo.CallType.External | Models.CallInfo.CallType.Internal);
            }
            else if (pModel.NoLookUp_IsOutgoing == true)
            {
                plugin.CallDirection = (int)Models.CallInfo.CallType.Outbound;
            }

            plugin.Active = pModel.IsPlugInSettingActivated;
        }

        /// <summary>
        /// Several online lookup plugins can coexist. The model's specific description picks the
        /// one whose ServiceName equals it exactly, using an ordinal, case-sensitive compare.
        /// </summary>
        private void UpdateOnlineSettings(OnlinePlugInSettingModel pModel)
        {
            string serviceName = pModel.OnlinePlugInSettingSpecificDescription;

            LookupOnline plugin = (LookupOnline)CallMonitorManager.Instance.MonitorControl.LookupPluginList.Find(lookup => lookup is LookupOnline && (lookup as LookupOnline).ServiceName.Equals(serviceName));

            // If no online plugin carries that service name, the model is ignored.
            if (plugin != null)
            {
                // The timeout is cast to UInt16. In the default unchecked context, a value above
                // 65535 wraps, for example 70000 becomes 4464.
                plugin.Timeout = (UInt16)(pModel.Plugin_Online_Timeout);
                plugin.PatternNumberLocal = pModel.Plugin_Online_Pattern_PhoneLocal;
                plugin.PatternNumberRegion = pModel.Plugin_Online_Pattern_PhoneRegion;
                plugin.InternationalPrefixToParse = pModel.Plugin_Online_InternationalPrefix;
                plugin.PatternAddress = pModel.Plugin_Online_Pattern_Address;
                plugin.PatternCityName = pModel.Plugin_Online_Pattern_CityName;
                plugin.PatternCityRegion = pModel.Plugin_Online_Pattern_CityRegionCode;
                plugin.PatternCompany = pModel.Plugin_Online_Pattern_Company;
                plugin.PatternFirstName = pModel.Plugin_Online_Pattern_FirstName;
                plugin.PatternLastName = pModel.Plugin_Online_Pattern_LastName;
                plugin.PatternStreet = pModel.Plugin_Online_Pattern_Street;
                plugin.Url = pModel.Plugin_Online_Url;
                // Active is set last, after the URL and all parse patterns, so an activated
                // service starts with a complete configuration.
                plugin.Active = pModel.IsPlugInSettingActivated;
            }
        }

        /// <summary>
        /// Reinitialises the Outlook helper either for all contact folders or for one selected
        /// folder. If neither option is enabled, or the folder path is empty, no reinit happens.
        /// The lookup plugin's activation is updated afterwards in every case.
        /// </summary>
        private void UpdateOutlookContactSettings(OutlookContactsPlugInSettingModel pModel)
        {
            // This is the plugin-flag "lookup in all outlook contact folders"
            if (pModel.CallerLookUp_SearchInAllOutlookFolder_Enabled == true)
            {
                OutlookHelper.Reinit(true, null, false);
            }
            // Check to look in special outlook contact folder flag
            else if (pModel.CallerLookUp_SearchForContactsInFolder_Enabled == true)
            {
                string folderPath = pModel.CallerLookUp_SearchForContactsInFolder;

                if (String.IsNullOrEmpty(folderPath) == false)
                {
                    // Resolves the stored folder path through the Outlook session. The folder's
                    // name, entry ID and store ID then identify it to OutlookHelper.Reinit.
                    Redemption.RDOFolder selection = OutlookHelper.Session.GetFolderFromPath(folderPath);

                    OutlookHelper.Reinit(false, new OutlookItemReference(selection.Name, selection.EntryID, selection.StoreID), false);
                }
            }
                        
            // The Outlook lookup plugin is optional. When it is absent, only the helper reinit
            // above takes effect.
            LookupOutlook plugin = (LookupOutlook)CallMonitorManager.Instance.MonitorControl.LookupPluginList.Find(lookup => lookup is LookupOutlook);

            if (plugin != null)
            {
                plugin.Active = pModel.IsPlugInSettingActivated;
            }
        }

        #endregion

        #region V. MissedCalls

        /// <summary>
        /// Dispatches missed-call models: creating an Outlook task, or sending a mail.
        /// </summary>
        private void OnMissedCallsSettingChanged(MissedCallsPlugInSettingModelBase pModel)
        {
            if (pModel.ViewModel != null)
            {
                pModel.ViewModel.CheckValidAndSanitizeData();
            }

            if (pModel is OutlookTaskPlugInSettingModel)
            {
                UpdateOutlookTaskSettings(pModel as OutlookTaskPlugInSettingModel);
            }
            else if (pModel is SendMailPlugInSettingModel)
            {
                UpdateSendMailSettings(pModel as SendMailPlugInSettingModel);
            }
        }

        /// <summary>
        /// The task plugin sits in the journal plugin list and is started or stopped like a
        /// journal. Here the templates and reminder switch are assigned after StartJournal rather
        /// than before.
        /// </summary>
        private void UpdateOutlookTaskSettings(OutlookTaskPlugInSettingModel pModel)
        {
            OutlookTaskOnMissedCalls plugin = (OutlookTaskOnMissedCalls)CallMonitorManager.Instance.MonitorControl.JournalPluginList.Find(plugin_ => plugin_ is OutlookTaskOnMissedCalls);

            if (pModel.IsPlugInSettingActivated)
            {
                plugin.StartJournal();
            }
            else
            {
                plugin.StopJournal();
            }

            plugin.TaskTitleTemplate = pModel.OutlookTask_TaskTitle;
            plugin.TaskBodyTemplate = pModel.OutlookTask_TaskContent;
            plugin.ReminderEnabled = pModel.OutlookTask_Reminder_Enabled;
        }

        /// <summary>
        /// The mail plugin follows the same order as the task plugin: it is started or stopped
        /// first, then its subject, body and recipient templates are replaced.
        /// </summary>
        private void UpdateSendMailSettings(SendMailPlugInSettingModel pModel)
        {
            SendMailOnMissedCallJournal plugin = (SendMailOnMissedCallJournal)CallMonitorManager.Instance.MonitorControl.JournalPluginList.Find(plugin_ => plugin_ is SendMailOnMissedCallJournal);

            if (pModel.IsPlugInSettingActivated)
            {
                plugin.StartJournal();
            }
            else
            {
                plugin.StopJournal();
            }

            plugin.MailSubjectTemplate = pModel.SendMail_Subject;
            plugin.MailBodyTemplate = pModel.SendMail_EMailContent;
            plugin.MailRecipientTemplate = pModel.SendMail_Recipient;
        }

        #endregion
    }
}
