/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;


namespace SmartCallMonitorApplication.GUI.MainWindow.Journal
{
    /// <summary>
    /// Interaction logic for JournalListView.xaml
    /// </summary>
    public partial class JournalListView : UserControl
    {
        public JournalListView()
        {
            InitializeComponent();
        }
    }
}
