/*
 * Points the XML settings provider base at the file name for journal plug-in settings, set in the
 * constructor.
 */
using System.Xml.Serialization;
using Jam.Configuration;
using Jam.Utils;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal
{
  public class JournalPlugInSettingsProvider : XmlFileSettingsProviderEx
  {
    public JournalPlugInSettingsProvider()
    {
      SettingsFileName = "SCM_journal_plugins.xml";
    }
  }
}
