/*
 * Presents the contact export setting for editing and writes each change straight into the
 * OutlookPlugInSettingModel held in m_Model. The user picks a folder through an Outlook dialog
 * command, and the folder's path is stored. Storing a path refreshes whether the setting is
 * enabled and which error hint is shown. SetErrorHint, IsValid and the name indexer together
 * decide validity: the indexer checks the folder path for empty text, and IsValid passes only when
 * the indexer reports no error. LoadData fills the section's texts, icon and hyperlink, and
 * clicking the hyperlink calls OutlookHelper.ShowContacts.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport
{
    using Redemption;
    using System;
    using System.Reflection;
    using System.Windows.Input;
    using CallMonitorControl.Helper;
    using Jam.ExtensionMethods;
    using Jam.UI;
    using Jam.UI.Commands;
    using SmartCallMonitorApplication.Core.ValidationRule;
    using SmartCallMonitorApplication.GUI.SettingsDialog;
    using SmartCallMonitorApplication.Properties;

    public class OutlookPlugInSettingViewModel : ActionPlugInSettingViewModelBase, IOutlookPlugInSetting
    {
        public string Outlook_Select_Folder
        {
            get
            {
                return ((OutlookPlugInSettingModel)m_Model).Outlook_Select_Folder;
            }
            set
            {
                // The notification is raised only on an actual change, but the enabled flag and
                // error hint below are refreshed on every assignment.
                if (((OutlookPlugInSettingModel)m_Model).Outlook_Select_Folder != value)
                {
                    ((OutlookPlugInSettingModel)m_Model).Outlook_Select_Folder = value;
                    OnPropertyChanged(() => Outlook_Select_Folder);
                }
                IsPlugInSettingEnabled = !value.IsNullOrEmpty();
                SetErrorHint();
            }
        }

        private ICommand m_OutlookFolderCooseCommand;
        public ICommand OutlookFolderCooseCommand
        {
            get
            {
                // The command is created on first access and reused afterwards, and it can run
                // only while OutlookHelper reports Outlook as available.
                return m_OutlookFolderCooseCommand ??
                       (m_OutlookFolderCooseCommand = new DelegateCommand(p => ExecuteOutlookFolderCooseCommand(), p => CanExecuteOutlookCommand()));
            }
        }

        private bool CanExecuteOutlookCommand()
        {
            return OutlookHelper.IsAvailable;
        }
        
        private void ExecuteOutlookFolderCooseCommand()
        {
            OutlookItemReference selectedFolder = OutlookHelper.PickContactFolder(null, "Pick Contact folder", IntPtr.Zero);
            if (selectedFolder != null)
            {
                // The picker returns an entry ID, and the session resolves it to the folder, so
                // the folder's path rather than the ID is what gets stored and validated.
                Outlook_Select_Folder = (OutlookHelper.Session.GetFolderFromID(selectedFolder.EntryID, Missing.Value, Missing.Value) as RDOFolder2).FolderPath;
            }
        }

        public OutlookPlugInSettingViewModel(string pListDescription, OutlookPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
            ActivateControlVisablity = true;
            IsPlugInSettingEnabled = !Outlook_Select_Folder.IsNullOrEmpty();
        }

        public OutlookPlugInSettingViewModel(OutlookPlugInSettingModel pModel)
            : this(SettingsResources.OutlookPlugInSetting_ClassDescription, pModel)
        {
        }

        protected override void LoadData()
        {
            SetErrorHint();
            SectionDescriptionVisability = true;
            SectionIcon = Resources.outlook_contact_edit_32;
            SectionDescription = SettingsResources.OutlookPlugInSetting_SettingDescription;
            IsCheckedDescription = SettingsResources.OutlookPlugInSetting_IsCheckedDescription;
            IsPlugInSettingEnabled = OutlookHelper.IsAvailable;
            HyperlinkText = SettingsResources.OutlookPlugInSetting_HyperlinkText;
            HyperlinkVisability = true;
        }

        private void SetErrorHint()
        {
            // Unavailability takes precedence over a missing folder: an empty path with no Outlook
            // available yields Outlook_NotAvailable, not the no-folder hint.
            if (!OutlookHelper.IsAvailable)
            {
                ErrorHint = Resources.Outlook_NotAvailable;
            }
            else if (Outlook_Select_Folder.IsNullOrEmpty())
            {
                ErrorHint = SettingsResources.OutlookPlugInSetting_ErrorNoFolderSelected;
            }
            else
            {
                ErrorHint = null;
            }
        }

        protected override void ExecuteHyperlinkClickedCommand()
        {
            OutlookHelper.ShowContacts();
        }

        #region IOutlookPlugInSetting Members

        public IOutlookPlugInSetting PlugInsInterfaceType { get; set; }

        #endregion


        #region BaseViewModel Members

        public override bool IsValid()
        {
            // The setting is valid exactly when the indexer finds no error for the folder path, so
            // an empty path makes it invalid.
            return (this["Outlook_Select_Folder"] == null);
        }

        protected override void SanitizeData()
        {
            m_Model.IsPlugInSettingActivated = false;
        }

        public override string this[string pName]
        {
            get
            {
                // Only the folder path is validated, and any other property name reports no error.
                switch (pName)
                {
                    case "Outlook_Select_Folder":
                        return ViewModelValidation.ValidateEmptyText(Outlook_Select_Folder);
                    default:
                        return null;
                }
            }
        }

        #endregion
    }
}
