/*
 * Backs the settings page of the write-in-addressbook journal plug-in. LoadData shows the page
 * only in the advanced settings, hides its section description and takes the checkbox caption from
 * the resources. There is no editable field, so IsValid always passes and the indexer reports no
 * error for any property.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using Jam.UI.ViewModel;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook
{
    public class WriteInAddressbookPlugInSettingViewModel : JournalPlugInSettingViewModelBase, IWriteInSettingAddressbookPlugInSetting
    {
        public WriteInAddressbookPlugInSettingViewModel()
        { }

        public WriteInAddressbookPlugInSettingViewModel(string pListDescription, WriteInAddressbookPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        { }

        /// <summary>
        /// Chains to the two-argument constructor and uses the resource text as the list
        /// description.
        /// </summary>
        public WriteInAddressbookPlugInSettingViewModel(WriteInAddressbookPlugInSettingModel pModel)
            : this(SettingsResources.WriteInSettingAddressbookPlugInSetting_ClassDescription, pModel)
        { }

        protected override void LoadData()
        {
            IsOnlyOnAdvancedSettingsShown = true;
            SectionDescriptionVisability = false;
            IsCheckedDescription = SettingsResources.WriteInSettingAddressbookPlugInSetting_IsCheckedDescription;
        }

        /// <summary>
        /// XmlIgnore leaves this property out when the view model is written to XML.
        /// </summary>
        [XmlIgnore]
        public IWriteInSettingAddressbookPlugInSetting PlugInsInterfaceType { get; set; }

        #region IDataErrorInfo Members

        public override bool IsValid()
        { return true; }

        /// <summary>
        /// Empty because there is no data to reset.
        /// </summary>
        protected override void SanitizeData()
        { }

        /// <summary>
        /// Returning null for every name means no property is ever marked as an error.
        /// </summary>
        public override string this[string pName]
        {
            get { return null; }
        }

        #endregion
    }
}
