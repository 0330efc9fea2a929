/*
 * Binds the settings of an online lookup plug-in to the settings dialog and validates them before
 * they are accepted. Each bindable property reads and writes a field of the shared model held in
 * m_Model. When a setter changes a value, it raises a change notification so the bound view
 * refreshes. The string indexer returns an error text per property name, and null when the value
 * is valid. IsValid uses that indexer to decide whether the setting may be accepted, and
 * SanitizeData switches the plug-in off on the model.
 */
using DevExpress.Mvvm;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using System.Linq.Expressions;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online
{
	/// <summary>
	/// Every property here casts m_Model to OnlinePlugInSettingModel, so the model handed to the
	/// constructors must stay of that type; any other type makes each getter and setter throw
	/// InvalidCastException.
	/// </summary>
	public class OnlinePlugInSettingViewModel : LookUpPlugInSettingViewModelBase, IOnlinePlugInSetting
	{
		#region Property

		/// <summary>
		/// Plain auto-property with no backing model field; nothing in this class reads or writes
		/// it.
		/// </summary>
		public IOnlinePlugInSetting PlugInsInterfaceType { get; set; }

        public string Plugin_Online_InternationalPrefix
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_InternationalPrefix; }
            set
            {
                // Writing and notifying only when the value differs keeps a binding that echoes
                // the same value back from raising a second change event; the other model-backed
                // setters follow the same pattern.
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_InternationalPrefix != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_InternationalPrefix = value;
                    // The lambda form names the property through an expression tree, so renaming
                    // the property also renames the notification instead of leaving a stale
                    // string.
                    OnPropertyChanged(() => Plugin_Online_InternationalPrefix);
                }
            }
        }

        public string Plugin_Online_Url
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Url; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Url != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Url = value;
                    OnPropertyChanged(() => Plugin_Online_Url);
                }
            }
        }

        /// <summary>
        /// Decimal, so the view can bind a numeric editor; the indexer converts it to text before
        /// range checking.
        /// </summary>
        public decimal Plugin_Online_Timeout
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Timeout; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Timeout != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Timeout = value;
                    OnPropertyChanged(() => Plugin_Online_Timeout);
                }
            }
        }

        public string Plugin_Online_Pattern_FirstName
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_FirstName; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_FirstName != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_FirstName = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_FirstName);
                }
            }
        }

        public string Plugin_Online_Pattern_LastName
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_LastName; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_LastName != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_LastName = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_LastName);
                }
            }
        }

        public string Plugin_Online_Pattern_Street
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_Street; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_Street != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_Street = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_Street);
                }
            }
        }

        public string Plugin_Online_Pattern_Company
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_Company; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_Company != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_Company = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_Company);
                }
            }
        }

        public string Plugin_Online_Pattern_CityRegionCode
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_CityRegionCode; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_CityRegionCode != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_CityRegionCode = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_CityRegionCode);
                }
            }
        }

        public string Plugin_Online_Pattern_CityName
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_CityName; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_CityName != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_CityName = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_CityName);
                }
            }
        }

        public string Plugin_Online_Pattern_PhoneRegion
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_PhoneRegion; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_PhoneRegion != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_PhoneRegion = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_PhoneRegion);
                }
            }
        }

        public string Plugin_Online_Pattern_PhoneLocal
        {
            get { return ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_PhoneLocal; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_PhoneLocal != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).Plugin_Online_Pattern_PhoneLocal = value;
                    OnPropertyChanged(() => Plugin_Online_Pattern_PhoneLocal);
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification for itself and
        /// rebuilds the three description texts even when the value is unchanged.
        /// </summary>
        public string OnlinePlugInSettingSpecificDescription
        {
            get { return ((OnlinePlugInSettingModel)m_Model).OnlinePlugInSettingSpecificDescription; }
            set
            {
                if (((OnlinePlugInSettingModel)m_Model).OnlinePlugInSettingSpecificDescription != value)
                {
                    ((OnlinePlugInSettingModel)m_Model).OnlinePlugInSettingSpecificDescription = value;
                }

                // ListDescription is rebuilt from the resource text each time, so repeated sets
                // give the same result, e.g. resource "Online" and suffix "X" give "Online(X)".
                ListDescription = SettingsResources.OnlinePlugInSetting_ClassDescription + "(" + OnlinePlugInSettingSpecificDescription + ")";
                // SectionDescription is extended from its own current value, so each set appends
                // again: "S" becomes "S (X)", and a second set with "X" gives "S (X) (X)".
                SectionDescription = SectionDescription + " (" + OnlinePlugInSettingSpecificDescription + ")";
                // IsCheckedDescription grows the same way, with a single space before the suffix,
                // e.g. "C" becomes "C X".
                IsCheckedDescription = IsCheckedDescription + " " + OnlinePlugInSettingSpecificDescription;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor runs first with the description and model; the body then pushes the
        /// model's own suffix through the setter above, so the description texts pick it up.
        /// </summary>
        public OnlinePlugInSettingViewModel(string pDescription, OnlinePlugInSettingModel pModel)
            : base(pDescription, pModel)
        {
            OnlinePlugInSettingSpecificDescription = pModel.OnlinePlugInSettingSpecificDescription;
        }

        /// <summary>
        /// The description defaults to the resource text followed by empty parentheses, e.g.
        /// "Online()".
        /// </summary>
        public OnlinePlugInSettingViewModel(OnlinePlugInSettingModel pModel)
            : this(SettingsResources.OnlinePlugInSetting_ClassDescription + "()", pModel)
        {
        }

        #endregion

        #region Init

        /// <summary>
        /// Sets the section heading and checkbox caption to the resource texts and makes the
        /// section visible; these are the values the description setter later extends with its
        /// suffix.
        /// </summary>
        protected override void LoadData()
        {
            SectionDescriptionVisability = true;
            SectionDescription = SettingsResources.OnlinePlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.OnlinePlugInSetting_IsCheckedDescription;
        }

	    #endregion

        #region public methods

        /// <summary>
        /// Only the URL and timeout decide validity; an empty international prefix still yields an
        /// error text from the indexer but does not make this method return false.
        /// </summary>
        public override bool IsValid()
        {
            bool returnValueUrl = true;
            bool returnValueTimeout = true;

            // A non-null indexer result is an error message, so any message marks the URL as
            // invalid.
            if (this["Plugin_Online_Url"] != null)
                returnValueUrl = false;

            // Same rule for the timeout: a message means it is out of range or not accepted as a
            // number.
            if (this["Plugin_Online_Timeout"] != null)
                returnValueTimeout = false;

            // Both checks must pass, e.g. a filled URL with timeout 6000 returns false.
            return returnValueUrl && returnValueTimeout;
        }

        protected override void SanitizeData()
        {
            // Only the activation flag is changed; the entered URL, timeout and patterns stay on
            // the model as they are.
            m_Model.IsPlugInSettingActivated = false;
        }

		#endregion

        #region private methods

        /// <summary>
        /// Maps a property name to a validation message in the string-indexer style used for
        /// data-error binding; IsValid calls it with the same names.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    // Both text fields use the empty-text check, so a blank prefix or URL produces
                    // a message.
                    case "Plugin_Online_InternationalPrefix":
                        return ViewModelValidation.ValidateEmptyText(Plugin_Online_InternationalPrefix);
                    case "Plugin_Online_Url":
                        return ViewModelValidation.ValidateEmptyText(Plugin_Online_Url);
                    case "Plugin_Online_Timeout":
                        {
                            // The timeout is passed as text and must lie between 0 and 5000, for
                            // example 3000 passes and 6000 fails. Whether the bounds themselves
                            // are allowed is decided by ViewModelValidation.ValidateNumberInRange.
                            // decimal.ToString uses the current culture, so 2.5 may become "2,5".
                            // The range check receives that text.
                            return ViewModelValidation.ValidateNumberInRange(Plugin_Online_Timeout.ToString(), 0, 5000);
                        }
                    // Names without a rule, such as the pattern properties or the timeout-free
                    // description, return null and therefore always count as valid.
                    default:
                        return null;
                } // switch (pName)
            } // get
        } // public string this[string pName]

        #endregion
    }
}
