using Jam.Configuration;

namespace SmartCallMonitorApplication.DataAccess.XmlFileProvider
{
    /// <summary>
    /// Provider that stores the journal (Calls) in its own XML file in the settings folder.
    /// </summary>
    public class XmlFileCallsProvider : XmlFileSettingsProviderEx
    {
        /// <summary>
        /// Sets the file name before any other call on the instance.
        /// </summary>
        public XmlFileCallsProvider()
        {
            SettingsFileName = "SCM_journal.xml";
        }
    }
}
