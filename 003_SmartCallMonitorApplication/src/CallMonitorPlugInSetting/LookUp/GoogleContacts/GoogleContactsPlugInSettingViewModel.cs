/*
 * Backs the settings page of a Google contacts lookup plug-in by running an out-of-band OAuth 2.0
 * authorization and then letting the user pull contacts. ShowAuthInfoCommand builds an
 * authorization URL and shows the auth panel. VisitAuthWebsiteCommand opens that URL, and
 * ConfirmAuthCommand trades the code the user pastes into AccessCode for tokens through
 * GoogleHelper. The tokens and the authorized flag go straight into the shared
 * GoogleContactsPlugInSettingModel, which the sync command and IsValid then read. Each method
 * builds its own OAuth parameter set, so client values, redirect and scope must be kept identical
 * across all three.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts
{
    using System;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;

    using Google.GData.Client;

    using Jam.UI.Commands;

    using SmartCallMonitorApplication.CallMonitorControl.Helper;
    using SmartCallMonitorApplication.GUI.SettingsDialog;

    public class GoogleContactsPlugInSettingViewModel : LookUpPlugInSettingViewModelBase,
                                                        IGoogleContactsPlugInSetting
    {
        #region Member

        /// <summary>
        /// Switches between the auth panel and the button that opens it. It lives only in the view
        /// model, not the model, so every new instance starts with the panel hidden.
        /// </summary>
        private bool   m_AuthInfoVisible;
        /// <summary>
        /// Holds the code copied from the consent page; only ExecuteConfirmAuth reads it.
        /// </summary>
        private string m_AccessCode;

        private ICommand m_ConfirmAuthCommand;

        private ICommand m_CancelAuthCommand;

        private ICommand m_VisitAuthWebsiteCommand;

        private ICommand m_ShowAuthInfoCommand;

        private ICommand m_SynchronizeGoogleContactsCommand;

        #endregion

        #region Propertys

        public GoogleAuthParameters GoogleParameters
        {
            get
            {
                // The model holds the persisted token pair. Bindings only update when this setter
                // is used, not when the model is written directly.
                return ((GoogleContactsPlugInSettingModel)m_Model).GoogleParameters;
            }
            set
            {
                ((GoogleContactsPlugInSettingModel)m_Model).GoogleParameters = value;
                OnPropertyChanged(() => GoogleParameters);
            }
        }

        /// <summary>
        /// This flag decides both whether the sync command may run and whether the whole setting
        /// counts as valid.
        /// </summary>
        public bool IsAccessAuthorized
        {
            get
            {
                return ((GoogleContactsPlugInSettingModel)m_Model).IsAccessAuthorized;
            }
            set
            {
                ((GoogleContactsPlugInSettingModel)m_Model).IsAccessAuthorized = value;
                OnPropertyChanged(() => IsAccessAuthorized);
            }
        }

        public bool ImportContactsToInternal
        {
            get
            {
                return ((GoogleContactsPlugInSettingModel)m_Model).ImportContactsToInternal;
            }
            set
            {
                ((GoogleContactsPlugInSettingModel)m_Model).ImportContactsToInternal = value;
                OnPropertyChanged(() => ImportContactsToInternal);
            }
        }

        #region Authorization

        public bool AuthInfoVisible
        {
            get
            {
                return m_AuthInfoVisible;
            }
            set
            {
                m_AuthInfoVisible = value;
                // AuthButtonVisible is derived from this value and has no setter, so it needs its
                // own notification here or the button would not toggle.
                OnPropertyChanged(() => AuthInfoVisible);
                OnPropertyChanged(() => AuthButtonVisible);
            }
        }

        public bool AuthButtonVisible
        {
            get
            {
                return !AuthInfoVisible;
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change itself, so SynchronizeGoogleContacts raises
        /// the notification after assigning it.
        /// </summary>
        public String SyncStatusText { get; set; }

        /// <summary>
        /// Like SyncStatusText, it does not notify; ExecuteShowAuthInfoCommand raises the change
        /// after filling it.
        /// </summary>
        public String AuthUrl { get; set; }

        public String AccessCode
        {
            get
            {
                return m_AccessCode;
            }
            set
            {
                m_AccessCode = value;
                OnPropertyChanged(() => AccessCode);
            }
        }

        public ICommand ConfirmAuthCommand
        {
            get
            {
                // Created once on first access, so the view binds to the same command instance
                // each time.
                if (m_ConfirmAuthCommand == null)
                {
                    m_ConfirmAuthCommand = new DelegateCommand(p => ExecuteConfirmAuth());
                }
                return m_ConfirmAuthCommand;
            }
        }

        /// <summary>
        /// Sends the pasted access code, along with fresh client parameters, to
        /// GoogleHelper.TestConnection and acts on the result.
        /// </summary>
        private void ExecuteConfirmAuth()
        {
            var oauthParameters = new OAuth2Parameters() {
                                                             ClientId = "<GOOGLE_CLIENT_ID>",
                                                             ClientSecret = "<GOOGLE_CLIENT_SECRET>",
                                                             RedirectUri = "urn:ietf:wg:oauth:2.0:oob"
                                                         };

            oauthParameters.Scope = "https://www.google.com/m8/feeds/";
            oauthParameters.ApprovalPrompt = "force";

            String error;
            OAuth2Parameters authParameters = GoogleHelper.TestConnection(AccessCode, oauthParameters, out error);

            // A null result counts as failure, and the text in error is appended to the message
            // shown to the user.
            if(authParameters != null)
            {
                // Only the access and refresh tokens are persisted; client, redirect and scope
                // values are rebuilt whenever tokens are used again.
                GoogleParameters = new GoogleAuthParameters { AccessToken = authParameters.AccessToken, RefreshToken = authParameters.RefreshToken};
                IsAccessAuthorized = true;
                AuthInfoVisible = false;
                
                // These fields are blanked on the returned object only. GoogleParameters already
                // holds just the two token strings, so the stored tokens are untouched.
                authParameters.ClientId = string.Empty;
                authParameters.ClientSecret = string.Empty;
                authParameters.RedirectUri = string.Empty;
                authParameters.Scope = string.Empty;

                MessageBox.Show(SettingsResources.GoogleContactsPlugInSetting_AuthSuccess, 
                                "Info", 
                                MessageBoxButton.OK, 
                                MessageBoxImage.Information);

                // MessageBox.Show blocks until the user closes it, so initialization starts only
                // after the success message is dismissed.
                GoogleHelper.InitAsync(authParameters, false);
            }
            else
            {
                string errorMsg = String.Format("{0}\n{1}", 
                                                SettingsResources.GoogleContactsPlugInSetting_AuthFailed, 
                                                error   );

                MessageBox.Show(errorMsg, 
                                "Error", 
                                MessageBoxButton.OK, 
                                MessageBoxImage.Error);

                // Only the flag is cleared; any tokens stored by an earlier success stay in
                // GoogleParameters.
                IsAccessAuthorized = false;
            }
        }

        public ICommand CancelAuthCommand
        {
            get
            {
                if (m_CancelAuthCommand == null)
                {
                    m_CancelAuthCommand = new DelegateCommand(p => ExecuteCancelAuth());
                }
                return m_CancelAuthCommand;
            }
        }

        /// <summary>
        /// Hides the panel only; AuthUrl and AccessCode keep their values for the next time it
        /// opens.
        /// </summary>
        private void ExecuteCancelAuth()
        {
            AuthInfoVisible = false;
        }

        public ICommand VisitAuthWebsiteCommand
        {
            get
            {
                if (m_VisitAuthWebsiteCommand == null)
                {
                    m_VisitAuthWebsiteCommand = new DelegateCommand(p => ExecuteVisitAuthWebsite());
                }
                return m_VisitAuthWebsiteCommand;
            }
        }

        private void ExecuteVisitAuthWebsite()
        {
            // Process.Start with a URL hands it to the system's default handler, usually the
            // browser.
            Process.Start(AuthUrl);
        }

        public ICommand ShowAuthInfoCommand
        {
            get
            {

                return m_ShowAuthInfoCommand 
                       ?? (m_ShowAuthInfoCommand = new DelegateCommand(p => ExecuteShowAuthInfoCommand()));
            }
        }

        /// <summary>
        /// Prepares the consent step. ApprovalPrompt "force" makes the consent page ask again, so a
        /// new code and refresh token are issued even for an account that has already granted
        /// access.
        /// </summary>
        private void ExecuteShowAuthInfoCommand()
        {
            var oauthParameters = new OAuth2Parameters()
                         {
                             ClientId = "<GOOGLE_CLIENT_ID>",
                             ClientSecret = "<GOOGLE_CLIENT_SECRET>",
                             RedirectUri = "urn:ietf:wg:oauth:2.0:oob"
                         };

            oauthParameters.Scope = "https://www.google.com/m8/feeds/";
            oauthParameters.ApprovalPrompt = "force";
            
            AuthUrl = GoogleHelper.GetAuthorizationUrl(oauthParameters);
            OnPropertyChanged(() => AuthUrl);

            // The URL is set and announced before the panel appears, so the panel never shows an
            // empty link.
            AuthInfoVisible = true;
        }
        
        #endregion

        #region Synchronization

        public ICommand SynchronizeGoogleContactsCommand
        {
            get
            {
                return m_SynchronizeGoogleContactsCommand
                       ?? (m_SynchronizeGoogleContactsCommand
                           = new DelegateCommand(p => SynchronizeGoogleContacts(), p => CanSynchronizeGoogleContacts()));
            }
        }

        /// <summary>
        /// The command is allowed only after authorization has succeeded in this or an earlier
        /// session, as recorded in the model.
        /// </summary>
        private Boolean CanSynchronizeGoogleContacts()
        {
            return IsAccessAuthorized;
        }

        /// <summary>
        /// Rebuilds the OAuth parameters from the stored tokens without ApprovalPrompt, because no
        /// consent page is involved. It then reports LoadContacts' boolean result as a status text.
        /// </summary>
        private void SynchronizeGoogleContacts()
        {
            var authParameters = new OAuth2Parameters()
            {
                ClientId = "<GOOGLE_CLIENT_ID>",
                ClientSecret = "<GOOGLE_CLIENT_SECRET>",
                RedirectUri = "urn:ietf:wg:oauth:2.0:oob"
            };

            authParameters.Scope = "https://www.google.com/m8/feeds/";
            authParameters.AccessToken = GoogleParameters.AccessToken;
            authParameters.RefreshToken = GoogleParameters.RefreshToken;

            // ImportContactsToInternal is passed through, so the same call either only loads
            // contacts or also imports them, depending on the checkbox.
            if(GoogleHelper.LoadContacts(authParameters, ImportContactsToInternal))
            {
                SyncStatusText = SettingsResources.GoogleContactsPlugInSetting_StatusSyncSuccess;
            }
            else
            {
                SyncStatusText = SettingsResources.GoogleContactsPlugInSetting_StatusSyncFailed;
            }
            OnPropertyChanged(() => SyncStatusText);
        }


        #endregion

        #endregion

        public GoogleContactsPlugInSettingViewModel(String pListDescription,
                                                    GoogleContactsPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        /// <summary>
        /// Uses the resource text as the list description shown for this plug-in.
        /// </summary>
        public GoogleContactsPlugInSettingViewModel(GoogleContactsPlugInSettingModel pModel)
            : this(SettingsResources.GoogleContactsPlugInSetting_ClassDescription, pModel) { }

        #region Impelmentations

        /// <summary>
        /// Fills the base class's section texts; this page always shows its section description.
        /// </summary>
        protected override void LoadData()
        {
            SectionDescriptionVisability = true;

            SectionDescription = SettingsResources.GoogleContactsPlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.GoogleContactsPlugInSetting_IsCheckedDescription;
        }

        public IGoogleContactsPlugInSetting PlugInsInterfaceType { get; set; }

        /// <summary>
        /// The setting is valid exactly when access is authorized; nothing else on the page is
        /// checked.
        /// </summary>
        public override Boolean IsValid()
        {
            return IsAccessAuthorized;
        }

        protected override void SanitizeData()
        {
            // Sanitizing switches the plug-in off and leaves the stored tokens and the authorized
            // flag as they are.
            m_Model.IsPlugInSettingActivated = false;
        }

        #region Validation

        /// <summary>
        /// Returns an empty error for every property name, so no field-level errors appear and
        /// validation rests entirely on IsValid.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                return String.Empty;
            }
        }

        #endregion

        #endregion

    }
}
