/*
 * Declares the list type and the base class for journal plug-in settings handled by XmlSerializer.
 * The list gets a fixed root element name. The base class's XmlInclude attributes register the
 * four journal models and their four view-model counterparts. An entry of any of those eight types
 * can therefore be written into the list and read back by its xsi:type name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal
{
  [Serializable]
  [XmlInclude(typeof(JournalPlugInSettingModelBase))]
  [XmlRoot("JournalPlugInSettingList")]
  public class JournalPlugInSettingList : List<JournalPlugInSettingModelBase>
  {
    public JournalPlugInSettingList() { }
  }
  [XmlType("JournalPlugInSettingModelBase")]
  [Serializable]
  [XmlInclude(typeof(OutlookJournalPlugInSettingModel))]
  [XmlInclude(typeof(WriteInAddressbookPlugInSettingModel))]
  [XmlInclude(typeof(TextFilePlugInSettingModel))]
  [XmlInclude(typeof(PopUpAndSoundPlugInSettingModel))]
  [XmlInclude(typeof(PopUpAndSoundPlugInSettingViewModel))]
  [XmlInclude(typeof(OutlookJournalPlugInSettingViewModel))]
  [XmlInclude(typeof(WriteInAddressbookPlugInSettingViewModel))]
  [XmlInclude(typeof(TextFilePlugInSettingViewModel))]
  public class JournalPlugInSettingModelBase : CallMonitorPlugInSettingModelBase, IJournalPlugInSettingBase
  {
    /// <summary>
    /// This property has the base type itself. When it is set, XmlSerializer writes it as a nested
    /// element.
    /// </summary>
    public JournalPlugInSettingModelBase PlugInsInterfaceType { get; set; }

  }
}
