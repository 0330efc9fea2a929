using System.Windows;

namespace SmartCallMonitorApplication.GUI.LogWindow
{
    /// <summary>
    /// Interaction logic for LogView.xaml
    /// </summary>
    public partial class LogView
    {
        public LogView()
        {
            // Loads LogView.xaml, which declares a window named LogWindow with no content.
            InitializeComponent();
        }
    }
}
