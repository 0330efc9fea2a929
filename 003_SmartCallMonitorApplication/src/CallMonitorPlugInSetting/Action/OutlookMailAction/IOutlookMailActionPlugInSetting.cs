/*
 * Per-user settings an Outlook mail action reads: the subject, recipient and body of the mail,
 * each a string marked UserScopedSetting.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction
{
    using System.Configuration;

    public interface IOutlookMailActionPlugInSetting : IActionPlugInSettingBase
    {
        //OutlookMailActionPlugIn

        #region OutlookMailActionPlugIn properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string MailSubject { get; set; }

        /// <summary>
        /// The recipient is a plain string, and this interface does not check the address format.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string MailRecipient { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string MailBody { get; set; }

        #endregion
    }
}
