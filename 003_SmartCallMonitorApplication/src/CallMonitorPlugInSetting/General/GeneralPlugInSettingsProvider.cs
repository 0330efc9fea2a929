/*
 * Points the XML settings provider base at the file name for general plug-in settings, set in the
 * constructor.
 */
using System.Xml.Serialization;
using Jam.Configuration;
using Jam.Utils;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General
{
  public class GeneralPlugInSettingsProvider : XmlFileSettingsProviderEx
  {
    public GeneralPlugInSettingsProvider()
    {
      SettingsFileName = "SCM_general_plugins.xml";
    }
  }
}
