/*
 * Code-behind for a WPF user control; its constructor only calls InitializeComponent to build the
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    /// <summary>
    /// Interaction logic for CurrentCallView.xaml
    /// </summary>
    public partial class CurrentCallView : UserControl
    {
        public CurrentCallView()
        {
            InitializeComponent();
        }
    }
}
