/*
 * Per-user settings for writing calls to the Outlook journal: the journal group, the subject and
 * the entry content, each a string.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal
{
    using System.Configuration;

    public interface IOutlookJournalPlugInSetting : IJournalPlugInSettingBase
    {
        //OutlookJournalPlugIn

        #region OutlookJournalPlugIn Properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string OutlookJournal_JournalGroup { get; set; }

        /// <summary>
        /// The subject and content are strings, and this interface does not fill or check them.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string OutlookJournal_Subject { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string OutlookJournal_JournalContent { get; set; }

        #endregion
    }
}
