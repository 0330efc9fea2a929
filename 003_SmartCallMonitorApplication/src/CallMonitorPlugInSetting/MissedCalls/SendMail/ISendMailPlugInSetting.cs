/*
 * Per-user settings for emailing missed calls: the recipient, subject and message content, each a
 * string.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail
{
    using System.Configuration;

    public interface ISendMailPlugInSetting : IMissedCallsPlugInSettingBase
    {
        #region SendMailPlugIn Properties

        /// <summary>
        /// The recipient is a plain string, with no address check in this interface.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string SendMail_Recipient { get; set; }
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string SendMail_Subject { get; set; }
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string SendMail_EMailContent { get; set; }

        #endregion

    }
}
