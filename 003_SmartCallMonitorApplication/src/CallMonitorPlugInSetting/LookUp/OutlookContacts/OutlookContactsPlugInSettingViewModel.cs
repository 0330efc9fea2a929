using Jam.UI.Commands;
using Redemption;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.LogWindow;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;
using System;
using System.Windows.Input;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts
{
    /// <summary>
    /// IViewModel class for an OutlookContactsPlugInSetting.
    /// </summary>
    public class OutlookContactsPlugInSettingViewModel : LookUpPlugInSettingViewModelBase, IOutlookContactsPlugInSetting
    {
        #region Fields

        private ICommand m_SearchBehaviourrChooseCommand;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the caller look up setting for search in all outlook folder is checked.
        /// </summary>
        /// <value>
        /// <c>true</c> if the caller look up setting for search in all outlook folder is checked; otherwise, <c>false</c>.
        /// </value>
        public Boolean CallerLookUp_SearchInAllOutlookFolder_Enabled
        {
            get
            {
                return ((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchInAllOutlookFolder_Enabled;
            }

            set
            {
                // Comparing before assigning stops the two exclusive flags from feeding each
                // other. Clearing the other flag calls its setter with false, which never calls
                // back here, and an unchanged value raises no notification.
                if (((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchInAllOutlookFolder_Enabled != value)
                {
                    ((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchInAllOutlookFolder_Enabled = value;
                    // Only turning this flag on clears the other one. Turning it off leaves both
                    // false.
                    if (value)
                    {
                        CallerLookUp_SearchForContactsInFolder_Enabled = false;
                    }

                    // This notification fires after the other flag's own notification, so the UI
                    // sees the cleared option first.
                    OnPropertyChanged(() => CallerLookUp_SearchInAllOutlookFolder_Enabled);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the caller look up setting for search for contacts in folder is checked.
        /// </summary>
        /// <value>
        /// <c>true</c> if the caller look up setting for search for contacts in folder is checked; otherwise, <c>false</c>.
        /// </value>
        public Boolean CallerLookUp_SearchForContactsInFolder_Enabled
        {
            get
            {
                return ((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchForContactsInFolder_Enabled;
            }

            set
            {
                if (((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchForContactsInFolder_Enabled != value)
                {
                    ((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchForContactsInFolder_Enabled = value;
                    // Mirrors the rule in CallerLookUp_SearchInAllOutlookFolder_Enabled: switching
                    // this on clears the search in all folders, and switching it off changes
                    // nothing else.
                    if (value)
                    {
                        CallerLookUp_SearchInAllOutlookFolder_Enabled = false;
                    }

                    OnPropertyChanged(() => CallerLookUp_SearchForContactsInFolder_Enabled);
                }
            }
        }

        /// <summary>
        /// Gets or sets the caller look up setting for search for contacts in folder name.
        /// </summary>
        /// <value>
        /// The caller look up setting for search for contacts in folder name.
        /// </value>
        public String CallerLookUp_SearchForContactsInFolder
        {
            get
            {
                return ((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchForContactsInFolder;
            }

            set
            {
                if (((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchForContactsInFolder != value)
                {
                    ((OutlookContactsPlugInSettingModel)m_Model).CallerLookUp_SearchForContactsInFolder = value;

                    OnPropertyChanged(() => CallerLookUp_SearchForContactsInFolder);
                }
            }
        }

        /// <summary>
        /// Gets the search behaviourr choose command.
        /// </summary>
        /// <value>
        /// The search behaviourr choose command.
        /// </value>
        public ICommand SearchBehaviourrChooseCommand
        {
            get
            {
                // The command is built on first access and then reused, so every binding gets the
                // same instance.
                var lCommand = m_SearchBehaviourrChooseCommand;

                if (lCommand == null)
                {
                    lCommand = m_SearchBehaviourrChooseCommand = new DelegateCommand(p => ExecuteSearchBehaviourrChooseCommand(),
                                                                                     p => CanExecuteSearchBehaviourrChooseCommand());
                }

                return lCommand;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookContactsPlugInSettingViewModel"/> class.
        /// </summary>
        /// <param name="pListDescription">The list description.</param>
        /// <param name="pModel">The model.</param>
        public OutlookContactsPlugInSettingViewModel(String pListDescription, OutlookContactsPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookContactsPlugInSettingViewModel"/> class.
        /// </summary>
        /// <param name="pModel">The model.</param>
        public OutlookContactsPlugInSettingViewModel(OutlookContactsPlugInSettingModel pModel)
            : this(SettingsResources.OutlookContactsPlugInSetting_ClassDescription, pModel)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Determine whether the search behaviourr choose command can be executed.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the search behaviourr choose command can be executed; otherwise <c>false</c>.
        /// </returns>
        private Boolean CanExecuteSearchBehaviourrChooseCommand()
        {
            // The folder picker can only be opened while Outlook is available.
            return OutlookHelper.IsAvailable;
        }

        /// <summary>
        /// Executes the search behaviourr choose command.
        /// </summary>
        private void ExecuteSearchBehaviourrChooseCommand()
        {
            // The folder is chosen by the user at run time. Nothing is hard-coded.
            OutlookItemReference lOutlookContactsFolder = OutlookHelper.PickContactFolder(null, "Pick Contact folder", IntPtr.Zero);

            // A null result leaves the stored folder path as it was.
            if (lOutlookContactsFolder != null)
            {
                // The picked item is resolved through the session by its EntryID. Only its
                // FolderPath is stored, not the ID.
                CallerLookUp_SearchForContactsInFolder = (OutlookHelper.Session
                    .GetFolderFromID(lOutlookContactsFolder.EntryID) as RDOFolder2)
                    .FolderPath;
            }
        }

        /// <summary>
        /// When implemented in a derived class, loads the plug-in setting data.
        /// </summary>
        protected override void LoadData()
        {
            // ErrorHint is set here only when Outlook is missing. This method never clears it.
            if (!OutlookHelper.IsAvailable)
            {
                ErrorHint = Resources.Outlook_NotAvailable;
            }

            SectionDescriptionVisability = true;
            SectionIcon = Resources.outlook_contact_edit_32;
            SectionDescription = SettingsResources.OutlookContactsPlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.OutlookContactsPlugInSetting_IsCheckedDescription;
            // The whole page can only be enabled when Outlook is available.
            IsPlugInSettingEnabled = OutlookHelper.IsAvailable;

            HyperlinkText = SettingsResources.OutlookContactsPlugInSetting_HyperlinkText;
            HyperlinkVisability = true;
        }

        /// <summary>
        /// Executes the hyperlink clicked command behavior.
        /// </summary>
        protected override void ExecuteHyperlinkClickedCommand()
        {
            OutlookHelper.ShowContacts();
        }
        
        #endregion Methods

        #region Plug-In Interface Member

        /// <summary>
        /// Gets or sets the type of the plug ins interface.
        /// </summary>
        /// <value>
        /// The type of the plug ins interface.
        /// </value>
        public new IOutlookContactsPlugInSetting PlugInsInterfaceType
        {
            // 'new' hides the base member. Code holding a base-class reference reads the base
            // property, not this one.
            get;
            set;
        }

        /// <summary>
        /// Determines whether the plug-in setting is valid.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the plug-in setting is valid; otherwise <c>false</c>.
        /// </returns>
        public override Boolean IsValid()
        {
            // Validity depends only on Outlook being available. An empty folder name is reported
            // through the indexer, not here.
            return OutlookHelper.IsAvailable;
        }

        /// <summary>
        /// Sanitizes the data.
        /// </summary>
        protected override void SanitizeData()
        {
            // Sanitizing switches the setting off in the model.
            m_Model.IsPlugInSettingActivated = false;
        }

        #endregion Plug-In Interface Member

        #region Interface IDataErrorInfo

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified p name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="pName">Name of the property.</param>
        /// <returns>Text that indicates an error in the property with the matching name. If there is no error, null or empty is returned.</returns>
        public override String this[String pName]
        {
            get
            {
                switch (pName)
                {
                    // This string must match the property name exactly. After a rename, the check
                    // would fall through to the default case and report no error.
                    case "CallerLookUp_SearchForContactsInFolder":
                        // The chosen contacts folder name must not be empty.
                        return ViewModelValidation.ValidateEmptyText(CallerLookUp_SearchForContactsInFolder);

                    default:
                        // Null means the property has no error.
                        return null;
                }
            }
        }

        #endregion Interface IDataErrorInfo
    }
}
