/*
 * Settings provider whose constructor sets the file name to SCM_missedcalls_plugins.xml;
 * everything else is inherited.
 */
using Jam.Configuration;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls
{
    public class MissedCallsPlugInSettingsProvider : XmlFileSettingsProviderEx
	{
        public MissedCallsPlugInSettingsProvider()
		{
			SettingsFileName = @"SCM_missedcalls_plugins.xml";

		}
	}
}
