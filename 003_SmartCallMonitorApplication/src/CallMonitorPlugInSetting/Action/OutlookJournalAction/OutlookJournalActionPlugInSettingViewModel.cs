/*
 * Edits the title, group and body of an Outlook journal entry action, reading and writing each
 * value straight through to the cast model. On load it asks OutlookHelper whether Outlook is
 * available. If it is not, it sets ErrorHint, and in either case the same availability value
 * drives IsPlugInSettingEnabled. No field is validated: IsValid always returns true and the
 * indexer reports no error for any column.
 */
using System.Linq.Expressions;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction
{
    public class OutlookJournalActionPlugInSettingViewModel : ActionPlugInSettingViewModelBase, IOutlookJournalActionPlugInSetting
    {
        public OutlookJournalActionPlugInSettingViewModel(string pListDescription, OutlookJournalActionPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        public OutlookJournalActionPlugInSettingViewModel(OutlookJournalActionPlugInSettingModel pModel)
            : this(SettingsResources.OutlookJournalAction_ClassDescription, pModel)
        { }

        protected override void LoadData()
        {
            // ErrorHint is only ever set here and never cleared by this class.
            if (OutlookHelper.IsAvailable == false)
            {
                this.ErrorHint = Resources.Outlook_NotAvailable;
            }

            // Disables the setting when Outlook is missing and enables it when present,
            // independent of the branch above.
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
            // Null for every column name means no field ever shows a validation error.
            get { return null; }
        }

        //Properties
        public string JournalTitle
        {
            get
            {
                return ((OutlookJournalActionPlugInSettingModel)m_Model).JournalTitle;
            }
            set
            {
                ((OutlookJournalActionPlugInSettingModel)m_Model).JournalTitle = value;
                // The setters store the value and notify without comparing, so assigning the same
                // value still raises PropertyChanged.
                this.OnPropertyChanged(() => this.JournalTitle);
            }
        }

        public string JournalGroup
        {
            get
            {
                return ((OutlookJournalActionPlugInSettingModel)m_Model).JournalGroup;
            }
            set
            {
                ((OutlookJournalActionPlugInSettingModel)m_Model).JournalGroup = value;
                this.OnPropertyChanged(() => this.JournalGroup);
            }
        }

        public string JournalBody
        {
            get
            {
                return ((OutlookJournalActionPlugInSettingModel)m_Model).JournalBody;
            }
            set
            {
                ((OutlookJournalActionPlugInSettingModel)m_Model).JournalBody = value;
                this.OnPropertyChanged(() => this.JournalBody);
            }
        }
    }
}
