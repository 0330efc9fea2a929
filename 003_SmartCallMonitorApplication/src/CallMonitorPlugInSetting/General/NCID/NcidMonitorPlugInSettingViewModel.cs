/*
 * Holds the editable NCID monitor settings: server address, port and timeout, stored in a model
 * kept by the base class. The address is edited as four octet strings. Each octet setter rebuilds
 * the dotted address and writes it to the model, and LoadData splits the stored address back into
 * octets. Port and timeout pass straight through to the model and raise change notification only
 * when the value differs. The indexer range-checks timeout and port, IsValid consults only the
 * timeout, and SanitizeData resets the timeout.
 */
using Jam.ExtensionMethods;
using Jam.Utils;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using System;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID
{
    public class NcidMonitorPlugInSettingViewModel : GeneralPlugInSettingViewModelBase, INcidMonitorPlugInSetting
    {               
        #region Server TCP IP

        public string NcidServerIpAddress
        {
            get

            {
                return ((NcidMonitorPlugInSettingModel)m_Model).NcidServerIpAddress;
            }
            set
            {
                ((NcidMonitorPlugInSettingModel)m_Model).NcidServerIpAddress = value;
                // Unlike port and timeout, this setter notifies even when the value is unchanged.
                OnPropertyChanged(() => this.NcidServerIpAddress);
            }
        }

        #endregion

        #region Server IP Address Functions
        
        private void SetIpAddress()
        {
            // Null octets concatenate as empty text, so with only the first octet set to "192" the
            // model receives "192...". Octets are not checked as numbers here.
            NcidServerIpAddress = NcidServerFirstOctet + "." + NcidServerSecondOctet + "." + NcidServerThirdOctet + "." + NcidServerFourthOctet;
        }
        #endregion
        #region Server IP Address Variables
        /// <summary>
        /// LoadData writes these fields directly, bypassing the setters, so parsing a stored
        /// address does not rebuild and rewrite it octet by octet.
        /// </summary>
        private string m_NcidServerFirstOctet;
        private string m_NcidServerSecondOctet;
        private string m_NcidServerThirdOctet;
        private string m_NcidServerFourthOctet;
        #endregion
        #region Server IP Address Properties
        public string NcidServerFirstOctet
        {
            get { return m_NcidServerFirstOctet; }
            set
            {
                m_NcidServerFirstOctet = value;
                OnPropertyChanged(() => this.NcidServerFirstOctet);
                // Notification comes first, then the full address is rebuilt, so editing any one
                // octet writes all four back into the model.
                SetIpAddress();
            }
        }

        public string NcidServerSecondOctet
        {
            get { return m_NcidServerSecondOctet; }
            set
            {
                m_NcidServerSecondOctet = value;
                OnPropertyChanged(() => this.NcidServerSecondOctet);
                SetIpAddress();
            }
        }

        public string NcidServerThirdOctet
        {
            get { return m_NcidServerThirdOctet; }
            set
            {
                m_NcidServerThirdOctet = value;
                OnPropertyChanged(() => this.NcidServerThirdOctet);
                SetIpAddress();
            }
        }

        public string NcidServerFourthOctet
        {
            get { return m_NcidServerFourthOctet; }
            set
            {
                m_NcidServerFourthOctet = value;
                OnPropertyChanged(() => this.NcidServerFourthOctet);
                SetIpAddress();
            }
        }

        public decimal NcidServerPort
        {
            get

            {
                return ((NcidMonitorPlugInSettingModel)m_Model).NcidServerPort;
            }
            set
            {
                // The equality guard suppresses redundant change notifications.
                if (((NcidMonitorPlugInSettingModel)m_Model).NcidServerPort != value)
                {
                    ((NcidMonitorPlugInSettingModel)m_Model).NcidServerPort = value;
                    OnPropertyChanged(() => this.NcidServerPort);
                }
            }
        }


        #endregion         

        public decimal NcidTimeoutTime
        {
            get

            {
                return ((NcidMonitorPlugInSettingModel)m_Model).NcidTimeoutTime;
            }
            set
            {
                if (((NcidMonitorPlugInSettingModel)m_Model).NcidTimeoutTime != value)
                {
                    ((NcidMonitorPlugInSettingModel)m_Model).NcidTimeoutTime = value;
                    OnPropertyChanged(() => this.NcidTimeoutTime);
                }
            }
        }

        /// <summary>
        /// Passes the description and model to the base class unchanged.
        /// </summary>
        public NcidMonitorPlugInSettingViewModel(string pListDescription, NcidMonitorPlugInSettingModel pModel) : base(pListDescription, pModel)
        {

        }
        /// <summary>
        /// Supplies the resource class description as the list description.
        /// </summary>
        public NcidMonitorPlugInSettingViewModel(NcidMonitorPlugInSettingModel pModel) : this(SettingsResources.NcidMonitorPlugInSetting_ClassDescription, pModel)
        {

        }

        protected override void LoadData()
        {
            SectionDescriptionVisability = true;
            SectionDescription = SettingsResources.NcidMonitorPlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.NcidMonitorPlugInSetting_IsCheckedDescription;
            if (!NcidServerIpAddress.IsNullOrEmpty())
            {
                String[] words = NcidServerIpAddress.Split('.');

                if (words.Length == 4)
                {
                    m_NcidServerFirstOctet = words[0];
                    m_NcidServerSecondOctet = words[1];
                    m_NcidServerThirdOctet = words[2];
                    m_NcidServerFourthOctet = words[3];
                }
            }

            if (NcidServerFirstOctet.IsNullOrEmpty()){ NcidServerFirstOctet="0";}
            if (NcidServerSecondOctet.IsNullOrEmpty()){NcidServerSecondOctet="0";}
            if (NcidServerThirdOctet.IsNullOrEmpty()){NcidServerThirdOctet="0";}
            if (NcidServerFourthOctet.IsNullOrEmpty()){NcidServerFourthOctet="0";}
        }

        #region Properties

        /// <summary>
        /// The new modifier hides the base member of the same name. Access through the base type
        /// reaches the base member, not this separate auto-property.
        /// </summary>
        public new INcidMonitorPlugInSetting PlugInsInterfaceType { get; set; }

        #endregion

        #region PlugIn Model Updated Functions

        /// <summary>
        /// Only the timeout rule decides validity. A port outside its range still yields an error
        /// text through the indexer but does not change this result.
        /// </summary>
        public override bool IsValid()
        {
            return this["NcidTimeoutTime"] == null;
        }

        protected override void SanitizeData()
        {
            SanitizeTimeOutData();
        }

        #endregion

        #region Sanitize Data Functions

        private void SanitizeTimeOutData()
        {
            // 500 is the lower bound accepted by the timeout rule, so the sanitized value
            // validates. The setter notifies only if the value actually changes.
            NcidTimeoutTime = 500;            
        }
        #endregion
        #region Validation

        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "NcidTimeoutTime":
                        // A null result means no error, which IsValid depends on. The decimal is
                        // converted to text before the range check, so 250 is tested against 500
                        // and 3000.
                        return SmartCallMonitorApplication.Core.ValidationRule.ViewModelValidation.ValidateNumberInRange((NcidTimeoutTime).ToString(), 500, 3000);
                    case "NcidServerPort":
                        return SmartCallMonitorApplication.Core.ValidationRule.ViewModelValidation.ValidateNumberInRange((NcidServerPort).ToString(), 0, 65536);
                }

                // Any other property name, including the octets and the address, reports no error.
                return null;
            }
        }

        #endregion
    }
}
