/*
 * Edits the subject, recipient and body of an Outlook mail action, passing each value straight
 * through to the cast model. On load it checks OutlookHelper.IsAvailable, sets ErrorHint when
 * Outlook is missing, and sets IsPlugInSettingEnabled from the same value. Nothing is validated:
 * IsValid always returns true, and the indexer returns null for every column, so an empty
 * recipient is accepted.
 */
using System.Linq.Expressions;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction
{
    public class OutlookMailActionPlugInSettingViewModel : ActionPlugInSettingViewModelBase, IOutlookMailActionPlugInSetting
    {
        public OutlookMailActionPlugInSettingViewModel(string pListDescription, OutlookMailActionPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        public OutlookMailActionPlugInSettingViewModel(OutlookMailActionPlugInSettingModel pModel) : this(SettingsResources.OutlookMailAction_ClassDescription, pModel) { }

        protected override void LoadData()
        {
            if (OutlookHelper.IsAvailable == false)
            {
                // ErrorHint is only set here and never cleared by this class.
                this.ErrorHint = Resources.Outlook_NotAvailable;
            }

            // Disables the setting when Outlook is missing and enables it otherwise.
            this.IsPlugInSettingEnabled = OutlookHelper.IsAvailable;
        }

        public override bool IsValid()
        {
            return true;
        }

        protected override void SanitizeData()
        {
        }

        public override string this[string pColumnName]
        {
            // Null for any column name means no field is ever flagged.
            get { return null; }
        }

        public string MailSubject
        {
            get
            {
                return ((OutlookMailActionPlugInSettingModel)m_Model).MailSubject;
            }
            set
            {
                ((OutlookMailActionPlugInSettingModel)m_Model).MailSubject = value;
                // These setters write the value and notify unconditionally, even when it is
                // unchanged.
                this.OnPropertyChanged(() => this.MailSubject);
            }
        }

        public string MailRecipient
        {
            get
            {
                return ((OutlookMailActionPlugInSettingModel)m_Model).MailRecipient;
            }
            set
            {
                ((OutlookMailActionPlugInSettingModel)m_Model).MailRecipient = value;
                this.OnPropertyChanged(() => this.MailRecipient);
            }
        }

        public string MailBody
        {
            get
            {
                return ((OutlookMailActionPlugInSettingModel)m_Model).MailBody;
            }
            set
            {
                ((OutlookMailActionPlugInSettingModel)m_Model).MailBody = value;
                this.OnPropertyChanged(() => this.MailBody);
            }
        }
    }
}
