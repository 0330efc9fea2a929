/*
 * Per-user settings an Outlook journal action reads: the title, group and body text of the journal
 * entry, each a string marked UserScopedSetting.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction
{
    using System.Configuration;

    public interface IOutlookJournalActionPlugInSetting : IActionPlugInSettingBase
    {
        //OutlookJournalActionPlugIn

        #region OutlookJournalActionPlugIn properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string JournalTitle { get; set; }

        /// <summary>
        /// The group is free text, so nothing here ties it to an existing journal group.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string JournalGroup { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string JournalBody { get; set; }

        #endregion

    }
}
