/*
 * Holds one user-scoped setting, a list of unused pictures, in a single shared settings object;
 * the list is loaded and saved through a custom XML file provider, and callers reach it through
 * Default.
 */
namespace SmartCallMonitorApplication.DataAccess
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class SavedPictures : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so calls from several threads are serialized, and every
        /// caller shares this object.
        /// </summary>
        private static SavedPictures defaultInstance = ((SavedPictures)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new SavedPictures())));

        public SavedPictures()
        {
        }

        public static SavedPictures Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Sends loading and saving of this property to the XML provider instead of the default
        /// settings file.
        /// </summary>
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SmartCallMonitorApplication.DataAccess.XmlFileProvider.XmlFileSavedPicturesProvider))]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public UnusedPicturesList UnusedPictureEntries {
            get {
                // The key string must match the property name, because the settings base finds
                // each property by that name.
                return ((UnusedPicturesList)(this["UnusedPictureEntries"]));
            }
            set {
                this["UnusedPictureEntries"] = value;
            }
        }
    }
}
