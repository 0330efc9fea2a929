/*
 * Binds the pop-up and sound options of a PopUpAndSoundPlugInSettingModel to the settings dialog.
 * Model-backed properties write through the cast m_Model and notify only on real changes. The two
 * sound-control properties are plain values that LoadData fills from CallMonitorManager, choosing
 * at most one error hint. Only the pop-up interval is validated, through the indexer, and only
 * while pop-ups are enabled. SanitizeData turns pop-ups off through the notifying property.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound.Model;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound
{
    /// <inheritdoc cref="IPopUpAndSoundPlugInSetting" />
    public class PopUpAndSoundPlugInSettingViewModel : JournalPlugInSettingViewModelBase, IPopUpAndSoundPlugInSetting
    {
        #region properties

        #region PopUp

        #region PopUp_Enabled

        /// <summary>
        /// Each model-backed property casts m_Model to PopUpAndSoundPlugInSettingModel on every
        /// access, so the model supplied to the constructor must be of that type.
        /// </summary>
        public bool PopUp_Enabled
        {
            get { return ((PopUpAndSoundPlugInSettingModel) m_Model).PopUp_Enabled; }
            set
            {
                if (((PopUpAndSoundPlugInSettingModel) m_Model).PopUp_Enabled == value) return;
                ((PopUpAndSoundPlugInSettingModel) m_Model).PopUp_Enabled = value;
                OnPropertyChanged(() => PopUp_Enabled);
            }
        }

        #endregion PopUp_Enabled

        #region PopUp_ShowingInterval

        /// <summary>
        /// The stored interval is checked by the indexer against the bounds 1 and 15000 passed to
        /// ValidateNumberInRange; the setter itself accepts any int.
        /// </summary>
        public int PopUp_ShowingInterval
        {
            get { return ((PopUpAndSoundPlugInSettingModel) m_Model).PopUp_ShowingInterval; }
            set
            {
                if (((PopUpAndSoundPlugInSettingModel) m_Model).PopUp_ShowingInterval == value) return;
                ((PopUpAndSoundPlugInSettingModel) m_Model).PopUp_ShowingInterval = value;
                OnPropertyChanged(() => PopUp_ShowingInterval);
            }
        }

        #endregion PopUp_ShowingInterval

        #endregion PopUp

        #region Sound

        #region SoundControlErrorHint

        /// <summary>
        /// Fehlermeldung wenn Audio Einstellungen vom OS nicht unterstuetzt werden
        /// oder das Audio-Geraet nicht erkannt wird.
        /// </summary>
        public string SoundControlErrorHint { get; set; }

        #endregion SoundControlErrorHint

        #region SoundControlEnabled

        /// <summary>
        /// Auto property without change notification, assigned only in LoadData. It is true only
        /// when a sound device was found and sound control is enabled in CallMonitorManager.
        /// </summary>
        public bool SoundControlEnabled { get; set; }

        #endregion SoundControlEnabled

        #region Sound_PlaySystemSoundOnIncomingCall_Enabled

        /// <summary>
        /// Same write-through pattern; the equality check suppresses the notification when the flag
        /// does not change.
        /// </summary>
        public bool Sound_PlaySystemSoundOnIncomingCall_Enabled
        {
            get { return ((PopUpAndSoundPlugInSettingModel) m_Model).Sound_PlaySystemSoundOnIncomingCall_Enabled; }
            set
            {
                if (((PopUpAndSoundPlugInSettingModel) m_Model).Sound_PlaySystemSoundOnIncomingCall_Enabled == value)
                    return;
                ((PopUpAndSoundPlugInSettingModel) m_Model).Sound_PlaySystemSoundOnIncomingCall_Enabled = value;
                OnPropertyChanged(() => Sound_PlaySystemSoundOnIncomingCall_Enabled);
            }
        }

        #endregion Sound_PlaySystemSoundOnIncomingCall_Enabled

        #region Sound_MuteSystemSoundOnCalls_Enabled

        /// <summary>
        /// Write-through flag; like the other sound flags it is never validated or reset by
        /// SanitizeData.
        /// </summary>
        public bool Sound_MuteSystemSoundOnCalls_Enabled
        {
            get { return ((PopUpAndSoundPlugInSettingModel) m_Model).Sound_MuteSystemSoundOnCalls_Enabled; }
            set
            {
                if (((PopUpAndSoundPlugInSettingModel) m_Model).Sound_MuteSystemSoundOnCalls_Enabled == value) return;
                ((PopUpAndSoundPlugInSettingModel) m_Model).Sound_MuteSystemSoundOnCalls_Enabled = value;
                OnPropertyChanged(() => Sound_MuteSystemSoundOnCalls_Enabled);
            }
        }

        #endregion Sound_MuteSystemSoundOnCalls_Enabled

        #endregion Sound

        #endregion properties

        #region Constructors

        /// <summary />
        public PopUpAndSoundPlugInSettingViewModel()
        {
        }

        /// <summary>
        /// Der Konstruktor fuer die Klasse PopUpAndSoundPlugInSettingViewModel.
        ///
        /// <param name="pListDescription">Beschreibungstext im Einstellungsfenster</param>
        /// <param name="pModel">Einstellungsdaten</param>
        /// </summary>
        public PopUpAndSoundPlugInSettingViewModel(string pListDescription,
                                                   PopUpAndSoundPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        /// <summary>
        /// Der Konstruktor fuer die Klasse PopUpAndSoundPlugInSettingViewModel.
        ///
        /// <param name="pModel">Einstellungsdaten</param>
        /// </summary>
        public PopUpAndSoundPlugInSettingViewModel(PopUpAndSoundPlugInSettingModel pModel)
            : this(SettingsResources.PopUpAndSoundPlugInSetting_ClassDescription, pModel)
        {
        }

        #endregion Constructors

        #region Methods

        #region IPopUpAndSoundPlugInSetting explicit Members

        /// <summary>
        /// Reads CallMonitorManager once per load to derive SoundControlEnabled and possibly one
        /// error hint. Unlike the other journal settings, it sets no section texts, icon or
        /// hyperlink.
        /// </summary>
        protected override void LoadData()
        {
            // Seite sperren (keine Einstellungs-Auswahl
            // moeglich)
            ActivateControlVisablity = false;

            // evtl Fehlermeldung hinterlegen, falls er nicht aktiv
            // sich durch ein falsche Audio-Gerateerkennung sperrt
            SoundControlEnabled = CallMonitorManager.SoundDeviceFound && CallMonitorManager.SoundControlEnabled;

            // The device check comes first, so when both flags are false the missing-device hint
            // wins. For example, SoundDeviceFound false and SoundControlEnabled false gives
            // AudioDeviceNotFoundHint. When both flags are true, SoundControlErrorHint is not
            // assigned at all.
            if (!CallMonitorManager.SoundDeviceFound)
            {
                SoundControlErrorHint = SettingsResources.PopUpAndSoundPlugInSetting_AudioDeviceNotFoundHint;
            }
            else if (!CallMonitorManager.SoundControlEnabled)
            {
                // Reached only when a device exists but sound control is off.
                // DebugHelper.OperatingSystemIsMinWinVista returning true selects
                // SoundDisabledHint; false selects OpSystemAudioCtrlNotSupported.
                SoundControlErrorHint = DebugHelper.OperatingSystemIsMinWinVista()
                                            ? SettingsResources.
                                                  PopUpAndSoundPlugInSetting_SoundDisabledHint
                                            : SettingsResources.
                                                  PopUpAndSoundPlugInSetting_OpSystemAudioCtrlNotSupported;
            }
        }

        /// <summary>
        /// XmlIgnore excludes this property from XmlSerializer; this class never sets or reads it.
        /// </summary>
        [XmlIgnore]
        public IPopUpAndSoundPlugInSetting PlugInsInterfaceType { get; set; }

        /// <summary>
        /// Validity depends on the pop-up part alone; none of the sound flags can make the setting
        /// invalid.
        /// </summary>
        public override bool IsValid()
        {
            bool validPopUp = IsPopUpValid();

            return validPopUp;
        }

        private bool IsPopUpValid()
        {
            // A null error text from the indexer means the interval lies within the bounds given
            // there.
            bool popUpIntervalOk = this["PopUp_ShowingInterval"] == null;

            // A bad interval is tolerated while pop-ups are off. Enabled with interval 0 gives
            // false; disabled with interval 0 gives true; enabled with 500 gives true.
            return !PopUp_Enabled || popUpIntervalOk;
        }

        protected override void SanitizeData()
        {
            // Unlike the other journal view models, this leaves IsPlugInSettingActivated unchanged
            // and only switches pop-ups off.
            SanitizePopUpData();
        }

        private void SanitizePopUpData()
        {
            // Going through the property rather than the model raises PropertyChanged when the
            // value was true, so the dialog reflects the change.
            PopUp_Enabled = false;
        }

        #endregion IPopUpAndSoundPlugInSetting explicit Members

        #region Nested types

        #region IDataErrorInfo Members with Validation

        /// <summary>
        /// Error lookup by property name that returns an error text or null. Only the interval has
        /// a rule.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "PopUp_ShowingInterval":
                        // The int is turned into its string form because ValidateNumberInRange
                        // takes text. A stored 20000 lies above the upper bound of 15000.
                        return ViewModelValidation.ValidateNumberInRange(PopUp_ShowingInterval.ToString(), 1, 15000);
                }

                // Every other name, including the sound properties, reports no error.
                return null;
            }
        }

        #endregion IDataErrorInfo Members with Validation

        #endregion Nested types

        #endregion Methods
    }
}
