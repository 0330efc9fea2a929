/*
 * Base of the missed-call setting models; its XmlInclude attributes let a base-typed list hold
 * task and mail models, and it is written under the XML type name
 * MissedCallsPlugInSettingViewBase.
 */
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail;
using Jam.UI;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls
{
    [XmlInclude( typeof( OutlookTaskPlugInSettingModel ) )]
    [XmlInclude( typeof( SendMailPlugInSettingModel ) )]
    [XmlType("MissedCallsPlugInSettingViewBase" )]
    public class MissedCallsPlugInSettingModelBase : CallMonitorPlugInSettingModelBase, IMissedCallsPlugInSettingBase
    {
        /// <summary>
        /// Has the same type as its owner; XmlSerializer omits it when null and otherwise writes
        /// the referenced model nested inside this one.
        /// </summary>
        public MissedCallsPlugInSettingModelBase PlugInsInterfaceType { get; set; }
    }
}
