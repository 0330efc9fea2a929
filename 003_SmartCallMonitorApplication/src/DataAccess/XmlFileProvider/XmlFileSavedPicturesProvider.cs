using Jam.Configuration;

namespace SmartCallMonitorApplication.DataAccess.XmlFileProvider
{
    /// <summary>
    /// Provider that stores the list of contact pictures no longer used (SavedPictures) in its
    /// own XML file in the settings folder.
    /// </summary>
    public class XmlFileSavedPicturesProvider : XmlFileSettingsProviderEx
    {
        /// <summary>
        /// Sets the file name before any other call on the instance.
        /// </summary>
        public XmlFileSavedPicturesProvider()
        {
            SettingsFileName = "SCM_saved_pictures.xml";
        }
    }
}
