/*
 * Exposes a NoLookUpPlugInSettingModel to the settings dialog. Each property reads and writes the
 * model directly and raises a change notification only when the value actually changes. The three
 * direction flags act as a radio group: setting one to true clears the other two through their own
 * setters. Validation and sanitizing cover only the minimum-number-length setting, whose error
 * text comes from the string indexer that IsValid also consults.
 */
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp
{
    public class NoLookUpPlugInSettingViewModel : LookUpPlugInSettingViewModelBase, INoLookUpPlugInSetting
    {
        #region Public Properties

        public bool NoLookUp_MinLengthEnabled
        {
            get
            {
                return ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_MinLengthEnabled;
            }

            set
            {
                // The early return keeps an unchanged value from raising PropertyChanged. Without
                // it, bindings would refresh needlessly. Every setter below uses the same guard.
                if (((NoLookUpPlugInSettingModel)m_Model).NoLookUp_MinLengthEnabled == value)
                {
                    return;
                }

                ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_MinLengthEnabled = value;
                OnPropertyChanged(() => NoLookUp_MinLengthEnabled);
            }
        }

        public int NoLookUp_MinLengthOfNumber
        {
            get
            {
                return ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_MinLengthOfNumber;
            }

            set
            {
                if (((NoLookUpPlugInSettingModel)m_Model).NoLookUp_MinLengthOfNumber == value)
                {
                    return;
                }

                ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_MinLengthOfNumber = value;
                OnPropertyChanged(() => NoLookUp_MinLengthOfNumber);
            }
        }

        public bool NoLookUp_DisableLookupDirection_Enabled
        {
            get
            {
                return ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_DisableLookupDirection_Enabled;
            }

            set
            {
                if (((NoLookUpPlugInSettingModel)m_Model).NoLookUp_DisableLookupDirection_Enabled == value)
                {
                    return;
                }

                ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_DisableLookupDirection_Enabled = value;
                OnPropertyChanged(() => NoLookUp_DisableLookupDirection_Enabled);
            }
        }

        public bool NoLookUp_IsIncoming
        {
            get
            {
                return ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsIncoming;
            }

            set
            {
                if (((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsIncoming == value)
                {
                    return;
                }

                ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsIncoming = value;

                // Only a true value clears its siblings, so setting a flag to false can leave all
                // three false. Clearing goes through the sibling setters so each one raises its
                // own notification. A sibling that is already false stops at its guard, which
                // prevents the setters from recursing back into this one.
                if (value)
                {
                    NoLookUp_IsOutgoing = false;
                    NoLookUp_IsBoth = false;
                }

                OnPropertyChanged(() => NoLookUp_IsIncoming);
            }
        }

        public bool NoLookUp_IsOutgoing
        {
            get
            {
                return ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsOutgoing;
            }

            set
            {
                if (((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsOutgoing == value)
                {
                    return;
                }

                ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsOutgoing = value;

                // This mirrors NoLookUp_IsIncoming. For example, if Incoming is true and Outgoing
                // is set to true, Incoming's setter writes false and notifies the view, Both stays
                // false, and then Outgoing's own notification fires.
                if (value)
                {
                    NoLookUp_IsIncoming = false;
                    NoLookUp_IsBoth = false;
                }

                OnPropertyChanged(() => NoLookUp_IsOutgoing);
            }
        }

        public bool NoLookUp_IsBoth
        {
            get
            {
                return ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsBoth;
            }

            set
            {
                if (((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsBoth == value)
                {
                    return;
                }

                ((NoLookUpPlugInSettingModel)m_Model).NoLookUp_IsBoth = value;

                if (value)
                {
                    NoLookUp_IsIncoming = false;
                    NoLookUp_IsOutgoing = false;
                }

                OnPropertyChanged(() => NoLookUp_IsBoth);
            }
        }

        #endregion //Public Properties

        #region Construction

        public NoLookUpPlugInSettingViewModel(string pListDescription, NoLookUpPlugInSettingModel pModel)
            :
            base(pListDescription, pModel)
        { }

        /// <summary>
        /// This constructor supplies the resource text as the list description and chains to the
        /// other constructor. Both paths pass the typed model to the base, so the casts of m_Model
        /// in the properties hold.
        /// </summary>
        public NoLookUpPlugInSettingViewModel(NoLookUpPlugInSettingModel pModel)
            :
            this(SettingsResources.NoLookUpPlugInSetting_ClassDescription, pModel)
        { }

        #endregion //Construction

        #region Overrides

        /// <summary>
        /// Fills the section header texts from the resources and makes the section description
        /// visible. Nothing is read from the model here.
        /// </summary>
        protected override void LoadData()
        {
            SectionDescriptionVisability = true;
            SectionDescription = SettingsResources.NoLookUpPlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.NoLookUpPlugInSetting_IsCheckedDescription;
        }

        #endregion //Overrides

        #region Implementation of INoLookUpPlugInSetting

        public INoLookUpPlugInSetting PlugInsInterfaceType{ get; set; }

        #endregion

        #region ISectionSetting

        public override bool IsValid()
        {
            return IsShortNumbersValid();
        }

        /// <summary>
        /// A range error on the length only matters while the minimum-length option is enabled.
        /// Disabled, the check passes whatever number is stored. Enabled, it passes only when the
        /// indexer returns null, meaning no error text.
        /// </summary>
        bool IsShortNumbersValid()
        {
            var shortNumbersCountValidation = this[ "NoLookUp_MinLengthOfNumber" ];
            return
                (
                (false == NoLookUp_MinLengthEnabled)
                ||
                (null == shortNumbersCountValidation)
                );
        }

        protected override void SanitizeData()
        {
            SanitizeShortNumbersData();
        }

        /// <summary>
        /// Resets to the option being off with length 1, the lower bound given to the range check.
        /// After this, IsShortNumbersValid returns true by way of the disabled flag alone.
        /// </summary>
        void SanitizeShortNumbersData()
        {
            NoLookUp_MinLengthEnabled = false;
            NoLookUp_MinLengthOfNumber = 1;
        }

        /// <summary>
        /// Only NoLookUp_MinLengthOfNumber has a rule; every other name returns null and so counts
        /// as valid. The number is converted to a string and checked with bounds 1 and 6, and any
        /// non-null result is treated as an error by IsShortNumbersValid.
        /// </summary>
        public override string this[ string pName ]
        {
            get
            {
                switch (pName)
                {
                    case "NoLookUp_MinLengthOfNumber":
                        {
                            return ViewModelValidation.ValidateNumberInRange(NoLookUp_MinLengthOfNumber.ToString(), 1, 6);
                        }
                }
                return (null);
            }
        }

        #endregion //ISectionSetting
    }
}
