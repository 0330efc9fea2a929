/*
 * Exposes an Outlook task action's settings (task title, task body and reminder flag) to the
 * settings UI. Each property reads and writes straight through to the model held by the base
 * class, so the view model keeps no copy of its own. On load, the setting is switched off and an
 * error hint is shown if Outlook is unavailable. Validation always passes and the column indexer
 * reports no errors.
 */
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.Base;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;
using System.Windows;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction
{
    public class OutlookTaskActionPlugInSettingViewModel : 
        ActionPlugInSettingViewModelBase, 
        IOutlookTaskActionPlugInSetting
    {
        public OutlookTaskActionPlugInSettingViewModel(string pListDescription, OutlookTaskActionPlugInSettingModel pModel) : 
            base(pListDescription, pModel)
        { }

        public OutlookTaskActionPlugInSettingViewModel(OutlookTaskActionPlugInSettingModel pModel) : 
            base(SettingsResources.OutlookTaskAction_ClassDescription, pModel)
        { }

        /// <summary>
        /// Reads OutlookHelper.IsAvailable once for the hint and once for the enabled flag. When
        /// Outlook is missing, the hint is set and the setting is disabled; otherwise the hint is
        /// left as it was.
        /// </summary>
        protected override void LoadData()
        {
            if (OutlookHelper.IsAvailable == false)
            {
                ErrorHint = Resources.Outlook_NotAvailable;
            }

            IsPlugInSettingEnabled = OutlookHelper.IsAvailable;
        }

        /// <summary>
        /// No field is checked here, so this view model always counts as valid, which matches the
        /// indexer below returning null for every name.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        protected override void SanitizeData() { }

        public string TaskTitle
        {
            get
            {
                return (m_Model as OutlookTaskActionPlugInSettingModel).TaskTitle;
            }
            // The change notification is raised on every set, even when the value is the same as
            // before.
            set
            {
                (m_Model as OutlookTaskActionPlugInSettingModel).TaskTitle = value;
                OnPropertyChanged(() => TaskTitle);
            }
        }

        public string TaskBody
        {
            get
            {
                return (m_Model as OutlookTaskActionPlugInSettingModel).TaskBody;
            }
            set
            {
                (m_Model as OutlookTaskActionPlugInSettingModel).TaskBody = value;
                OnPropertyChanged(() => TaskBody);
            }
        }

        public bool IsTaskReminderSet
        {
            get
            {
                return (m_Model as OutlookTaskActionPlugInSettingModel).IsTaskReminderSet;
            }
            set
            {
                (m_Model as OutlookTaskActionPlugInSettingModel).IsTaskReminderSet = value;
                OnPropertyChanged(() => IsTaskReminderSet);
            }
        }

        /// <summary>
        /// Returns null for every column name, so the UI never shows a field error for this
        /// setting.
        /// </summary>
        public override string this[string pColumnName] { get { return null; } }
    }
}
