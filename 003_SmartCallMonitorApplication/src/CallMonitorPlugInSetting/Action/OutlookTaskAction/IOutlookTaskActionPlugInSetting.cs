/*
 * Per-user settings an Outlook task action reads: the task title and body as strings, and a flag
 * for the task reminder.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction
{
    using System.Configuration;

    public interface IOutlookTaskActionPlugInSetting : IActionPlugInSettingBase
    {
        //OutlookTaskActionPlugIn

        #region OutlookTaskActionPlugIn properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string TaskTitle { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string TaskBody { get; set; }

        /// <summary>
        /// This is the only member here that is not a string, and it defaults to false like any
        /// bool.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool IsTaskReminderSet { get; set; }

        #endregion
    }
}
