/*
 * Code-behind for a toolbar whose content is defined in its XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jam.UI.Logging
{
    /// <summary>
    /// Interaction logic for WindowsEventLogToolbar.xaml
    /// </summary>
    public partial class WindowsEventLogToolbar : ToolBar
    {
        public WindowsEventLogToolbar()
        {
            InitializeComponent();
        }
    }
}
