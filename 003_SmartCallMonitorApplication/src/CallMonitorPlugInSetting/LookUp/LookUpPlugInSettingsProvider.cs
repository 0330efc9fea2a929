/*
 * Settings provider whose constructor sets the file name to SCM_lookup_plugins.xml; everything
 * else is inherited.
 */
using Jam.Configuration;


namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp
{
    public class LookUpPlugInSettingsProvider : XmlFileSettingsProviderEx
	{
        public LookUpPlugInSettingsProvider()
		{
			SettingsFileName = @"SCM_lookup_plugins.xml";

		}
	}
}
