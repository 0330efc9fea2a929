/*
 * Code-behind for the statistics user control; its constructor just builds the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI.MainWindow.Statistics {

    public partial class StatisticsView : UserControl {

        public StatisticsView ()
        {
            InitializeComponent();
        }

    }

}
