/*
 * Code-behind for a XAML-defined settings dialog element, with no logic beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI.SettingsDialog
{
    /// <summary>
    /// Interaktionslogik für SettingsDialogNavigationItem.xaml
    /// </summary>
    public partial class SettingsDialogNavigationItem
    {
        public SettingsDialogNavigationItem()
        {
            // Builds the content declared in the XAML; without this call the element stays empty.
            this.InitializeComponent();
        }
    }
}
