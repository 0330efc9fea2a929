using Jam.Configuration;

namespace SmartCallMonitorApplication.DataAccess.XmlFileProvider
{
    /// <summary>
    /// Provider that stores the contacts (Contacts) in its own XML file in the settings folder.
    /// </summary>
    public class XmlFileContactsProvider : XmlFileSettingsProviderEx
    {
        /// <summary>
        /// Sets the file name before any other call on the instance.
        /// </summary>
        public XmlFileContactsProvider()
        {
            SettingsFileName = "SCM_contacts.xml";
        }
    }
}
