/*
 * Common base of every lookup plug-in setting model; it adds no members and only carries
 * serializer metadata.
 */
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp
{
    /// <summary>
    /// Each XmlInclude names a derived model that the serializer must know in advance; a new lookup
    /// model that is not listed here cannot be written or read through a base-typed list.
    /// </summary>
    [XmlInclude( typeof( DatabasePlugInSettingModel ) )]
    [XmlInclude( typeof( OnlinePlugInSettingModel ) )]
    [XmlInclude( typeof( OutlookContactsPlugInSettingModel ) )]
    [XmlInclude( typeof( NoLookUpPlugInSettingModel ) )]
    [XmlInclude( typeof( GoogleContactsPlugInSettingModel ) )]
    [XmlType("LookUpPlugInSettingModelBase" )]
    public class LookUpPlugInSettingModelBase : CallMonitorPlugInSettingModelBase, ILookUpPlugInSettingBase
    {
    }
}
