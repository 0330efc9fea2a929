using System;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action
{
    /// <summary>
    /// Model for all action plugin settings
    /// </summary>
    [XmlType("ActionPlugInSettingModelBase")]
    [XmlInclude(typeof(SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch.WebSearchPlugInSettingModel))]
    [XmlInclude(typeof(SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication.ExternalApplicationSettingsPlugInSettingModel))]
    [XmlInclude(typeof(SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport.OutlookPlugInSettingModel))]
    [XmlInclude(typeof(SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction.OutlookJournalActionPlugInSettingModel))]
    [XmlInclude(typeof(SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction.OutlookMailActionPlugInSettingModel))]
    [XmlInclude(typeof(SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction.OutlookTaskActionPlugInSettingModel))]
    public class ActionPlugInSettingModelBase : CallMonitorPlugInSettingModelBase, IActionPlugInSettingBase
    {
        /// <summary>
        /// For plugins (e.g. external managed plugins) loaded from file instead of hard coded references!
        /// </summary>
        public ActionPlugInSettingModelBase PlugInsInterfaceType { get; set; }
    }
}
