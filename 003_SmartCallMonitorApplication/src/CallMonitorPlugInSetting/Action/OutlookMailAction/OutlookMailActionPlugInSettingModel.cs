/*
 * Stores the subject, recipient and body text for the Outlook mail action, raising a change
 * notification on each assignment, even when the value is unchanged.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction
{
    using System;
    using System.Xml.Serialization;
    using Jam.UI;

    public class OutlookMailActionPlugInSettingModel : ActionPlugInSettingModelBase, IOutlookMailActionPlugInSetting
    {
        public string MailSubject
        {
            get { return m_MailSubject; }
            set
            {
                m_MailSubject = value;
                OnPropertyChanged(() => MailSubject);
            }
        }

        public string MailRecipient
        {
            get { return m_MailRecipient; }
            set
            {
                m_MailRecipient = value;
                OnPropertyChanged(() => MailRecipient);
            }
        }

        public string MailBody
        {
            get { return m_MailBody; }
            set
            {
                m_MailBody = value;
                OnPropertyChanged(() => MailBody);
            }
        }

        /// <summary>
        /// The fields start empty rather than null, so reading MailRecipient on a new model returns
        /// an empty string until something is assigned.
        /// </summary>
        private string m_MailSubject = string.Empty;
        private string m_MailRecipient = string.Empty;
        private string m_MailBody = string.Empty;

    }
}
