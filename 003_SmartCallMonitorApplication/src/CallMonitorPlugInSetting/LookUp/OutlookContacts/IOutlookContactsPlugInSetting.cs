/*
 * Per-user settings for caller lookup in Outlook contacts: a folder name with its own switch, and
 * a separate switch for searching all Outlook folders.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts
{
    using System.Configuration;

    public interface IOutlookContactsPlugInSetting : ILookUpPlugInSettingBase
    {
        #region OutlookContact properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string CallerLookUp_SearchForContactsInFolder { get; set; }

        /// <summary>
        /// This switch gates the folder name above; the all-folders switch below is a separate
        /// flag.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool CallerLookUp_SearchForContactsInFolder_Enabled { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool CallerLookUp_SearchInAllOutlookFolder_Enabled { get; set; }

        #endregion
    }
}
