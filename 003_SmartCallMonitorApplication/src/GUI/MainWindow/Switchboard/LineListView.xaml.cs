/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    /// <summary>
    /// Interaction logic for LineListView.xaml
    /// </summary>
    public partial class LineListView : UserControl
    {
        public LineListView()
        {
            InitializeComponent();
        }
    }
}
