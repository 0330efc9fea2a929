/*
 * Makes the base XML file settings provider store action plugin settings in their own file.
 */
using Jam.Configuration;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action
{
    public class ActionPlugInSettingsProvider : XmlFileSettingsProviderEx
    {
        public ActionPlugInSettingsProvider()
        {
            SettingsFileName = "SCM_action_plugins.xml";
        }
    }
}
