using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action
{
  /// <summary>
  /// Klasse für die Aktionsliste
  /// </summary>
  [Serializable()]
  [XmlInclude(typeof(ActionPlugInSettingModelBase))]
  [XmlRoot("ActionPlugInSettingList")]
  public class ActionPlugInSettingList : List<ActionPlugInSettingModelBase>
  {
    
  }
}
