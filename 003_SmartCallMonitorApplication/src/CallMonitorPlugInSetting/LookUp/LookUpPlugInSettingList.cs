/*
 * A list of lookup settings that serializes under the root element LookupPlugInSettingList; an
 * item of a derived model is written with its own XML type name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp
{
    [XmlInclude( typeof( LookUpPlugInSettingModelBase ) )]
    [XmlRoot( "LookupPlugInSettingList" )]
	[Serializable()]
    public class LookupPlugInSettingList : List<LookUpPlugInSettingModelBase>
	{
	}
}
