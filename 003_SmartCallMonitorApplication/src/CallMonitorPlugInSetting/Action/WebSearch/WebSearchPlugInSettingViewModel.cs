/*
 * Exposes the web search URL setting to the settings UI, storing it in the model held by the base
 * class. The string indexer validates the URL by passing the current value to
 * ViewModelValidation.ValidateEmptyText. IsValid then asks the indexer for "WebSearchURL" and
 * treats a null message as valid.
 */
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.Base;
using SmartCallMonitorApplication.Core.ComponentModel;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using System;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch
{
    public class WebSearchPlugInSettingViewModel : 
        ActionPlugInSettingViewModelBase, 
        IWebSearchPlugInSetting
    {
        public string WebSearchURL
        {
            get { return (m_Model as WebSearchPlugInSettingModel).WebSearchURL; }
            set
            {
                // The model is written only when the value differs, but the notification below is
                // raised on every set.
                if (((WebSearchPlugInSettingModel)m_Model).WebSearchURL != value)
                {
                    ((WebSearchPlugInSettingModel)m_Model).WebSearchURL = value;
                }

                OnPropertyChanged(() => WebSearchURL);
            }
        }

        public WebSearchPlugInSettingViewModel(string pListDescription, WebSearchPlugInSettingModel pModel) : 
            base(pListDescription, pModel)
        { }

        /// <summary>
        /// Uses the resource text as the list description and chains to the two-argument
        /// constructor.
        /// </summary>
        public WebSearchPlugInSettingViewModel(WebSearchPlugInSettingModel pModel) : 
            this(SettingsResources.WebSearchPlugInSetting_ClassDescription, pModel)
        { }

        protected override void LoadData()
        { }

        public IWebSearchPlugInSetting PlugInsInterfaceType { get; set; }

        public override bool IsValid()
        {
            // True only when the indexer returns no message for the URL.
            Boolean isValid = this["WebSearchURL"] == null;

            return isValid;
        }

        protected override void SanitizeData() { }

        public override string this[string pName]
        {
            get
            {
                string output;

                // Only "WebSearchURL" is validated; any other name, null included, falls to
                // default and returns null, meaning no error.
                switch (pName)
                {
                    case "WebSearchURL":
                        output = ViewModelValidation.ValidateEmptyText(WebSearchURL);
                        return output;
                    default:
                        return null;
                }
            }
        }
    }
}
