/*
 * Per-user settings for turning missed calls into Outlook tasks: the task title, the content and a
 * reminder switch.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask
{
    using System.Configuration;

    public interface IOutlookTaskPlugInSetting : IMissedCallsPlugInSettingBase
    {
        #region OutlookTaskPlugIn Properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string OutlookTask_TaskTitle { get; set; }

        /// <summary>
        /// The reminder switch is a bool that defaults to false when it is unset.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool OutlookTask_Reminder_Enabled { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string OutlookTask_TaskContent { get; set; }

        #endregion

    }
}
