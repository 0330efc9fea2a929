/*
 * Common base for general plug-in settings that adds no members of its own. Its XmlInclude
 * attributes name the four derived models for XmlSerializer, so a list typed by this base can hold
 * any of them and read each back by its xsi:type name.
 */
using System;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General
{
  [XmlType("GeneralPlugInSettingModelBase")]
  [Serializable]
  [XmlInclude(typeof(ApplicationSettingsPlugInSettingModel))]
  [XmlInclude(typeof(ComMonitorPlugInSettingModel))]
  [XmlInclude(typeof(TapiMonitorPlugInSettingModel))]
  [XmlInclude(typeof(NcidMonitorPlugInSettingModel))]
  public class GeneralPlugInSettingModelBase : CallMonitorPlugInSettingModelBase, IGeneralPlugInSettingBase
  {
  }
}
