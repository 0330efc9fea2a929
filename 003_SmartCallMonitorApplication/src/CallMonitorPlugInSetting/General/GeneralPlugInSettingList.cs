/*
 * Gives XmlSerializer a list type with a fixed root element name for a file of general plug-in
 * settings held as base-class entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General
{
  [Serializable]
  [XmlInclude(typeof(GeneralPlugInSettingModelBase))]
  [XmlRoot("GeneralPlugInSettingList")]
  public class GeneralPlugInSettingList : List<GeneralPlugInSettingModelBase>
  {
    public GeneralPlugInSettingList() { }
  }
}
