/*
 * Holds the recipient, subject and body text for the send-mail missed-call plug-in; each setter
 * stores the string and calls OnPropertyChanged naming that property.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Utility;
using Jam.UI;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail
{
	[XmlType( "SendMailPlugInSettingModel" )]
	public class SendMailPlugInSettingModel : MissedCallsPlugInSettingModelBase, ISendMailPlugInSetting
    {
        /// <summary>
        /// The recipient is kept as one unparsed string; nothing here splits it or checks it as an
        /// address.
        /// </summary>
        private string m_SendMail_Recipient;
        private string m_SendMail_Subject;
        /// <summary>
        /// All three fields start null and accept any text, including empty text, which is stored
        /// and serialized unchanged.
        /// </summary>
        private string m_SendMail_EMailContent;

        public string SendMail_Recipient
        {
            get
            {
                return m_SendMail_Recipient;
            }
            set
            {
                m_SendMail_Recipient = value;
                OnPropertyChanged( () => this.SendMail_Recipient );
            }
        }

        public string SendMail_Subject
        {
            get
            {
                return m_SendMail_Subject;
            }
            set
            {
                m_SendMail_Subject = value;
                OnPropertyChanged( () => this.SendMail_Subject );
            }
        }

        public string SendMail_EMailContent
        {
            get
            {
                return m_SendMail_EMailContent;
            }
            set
            {
                m_SendMail_EMailContent = value;
                // Also called for each value XmlSerializer assigns while loading the settings
                // file.
                OnPropertyChanged( () => this.SendMail_EMailContent );
            }
        }
    }
}
