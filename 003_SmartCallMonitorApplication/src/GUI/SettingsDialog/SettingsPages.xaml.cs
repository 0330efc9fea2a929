using System.Windows;

namespace SmartCallMonitorApplication.GUI.SettingsDialog
{
    /// <summary>
    /// The settings pages, one DataTemplate per plug-in setting view model, merged into the application resources.
    /// </summary>
    public partial class SettingsPages : ResourceDictionary
    {
        /// <summary>
        /// Loads the pages.
        /// </summary>
        public SettingsPages()
        {
            this.InitializeComponent();
        }
    }
}
