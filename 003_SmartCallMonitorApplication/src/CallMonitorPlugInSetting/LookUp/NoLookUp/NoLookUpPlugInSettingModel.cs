/*
 * Holds the settings of the no-lookup plug-in: a minimum number length with an on flag, and a
 * direction flag with three direction choices. Every setter stores its value and then calls
 * OnPropertyChanged naming the property.
 */
using System;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp
{
    [XmlType( "NoLookUpPlugInSettingModel" )]
    public class NoLookUpPlugInSettingModel : LookUpPlugInSettingModelBase, INoLookUpPlugInSetting
    {
        private Boolean m_NoLookUp_MinLengthEnabled;
        /// <summary>
        /// Kept even while NoLookUp_MinLengthEnabled is false, and not range-checked, so 0 or a
        /// negative count is stored as given.
        /// </summary>
        private Int32 m_NoLookUp_MinLengthOfNumber;
        private Boolean m_NoLookUp_DisableLookupDirection_Enabled;
        /// <summary>
        /// IsIncoming, IsBoth and IsOutgoing are independent bools that all start false; this class
        /// does not clear the others when one is set, so any one-of-three rule has to be kept
        /// outside it.
        /// </summary>
        private Boolean m_NoLookUp_IsIncoming;
        private Boolean m_NoLookUp_IsBoth;
        private Boolean m_NoLookUp_IsOutgoing;

        public Boolean NoLookUp_MinLengthEnabled
        {
            get
            {
                return m_NoLookUp_MinLengthEnabled;
            }
            set
            {
                m_NoLookUp_MinLengthEnabled = value;
                // Runs on every assignment, including the ones XmlSerializer makes while loading.
                OnPropertyChanged( () => this.NoLookUp_MinLengthEnabled );
            }
        }

        public Int32 NoLookUp_MinLengthOfNumber
        {
            get
            {
                return m_NoLookUp_MinLengthOfNumber;
            }
            set
            {
                // Stored before the notification, so a handler that reads the property gets the
                // new count.
                m_NoLookUp_MinLengthOfNumber = value;
                OnPropertyChanged( () => this.NoLookUp_MinLengthOfNumber );
            }
        }

        public Boolean NoLookUp_DisableLookupDirection_Enabled
        {
            get
            {
                return m_NoLookUp_DisableLookupDirection_Enabled;
            }
            set
            {
                m_NoLookUp_DisableLookupDirection_Enabled = value;
                OnPropertyChanged( () => this.NoLookUp_DisableLookupDirection_Enabled );
            }
        }

        public Boolean NoLookUp_IsIncoming
        {
            get
            {
                return m_NoLookUp_IsIncoming;
            }
            set
            {
                m_NoLookUp_IsIncoming = value;
                OnPropertyChanged( () => this.NoLookUp_IsIncoming );
            }
        }

        public Boolean NoLookUp_IsBoth
        {
            get
            {
                return m_NoLookUp_IsBoth;
            }
            set
            {
                m_NoLookUp_IsBoth = value;
                OnPropertyChanged( () => this.NoLookUp_IsBoth );
            }
        }

        public Boolean NoLookUp_IsOutgoing
        {
            get
            {
                return m_NoLookUp_IsOutgoing;
            }
            set
            {
                m_NoLookUp_IsOutgoing = value;
                OnPropertyChanged( () => this.NoLookUp_IsOutgoing );
            }
        }
    }
}
