/*
 * A list of missed-call settings that serializes under the root element
 * MissedCallsPlugInSettingList; derived items are recognized through the XmlInclude attributes on
 * the base model.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls
{
    [XmlRoot( "MissedCallsPlugInSettingList" )]
    [XmlInclude( typeof( MissedCallsPlugInSettingModelBase ) )]
    public class MissedCallsPlugInSettingList : List<MissedCallsPlugInSettingModelBase>
    {
    }
}
