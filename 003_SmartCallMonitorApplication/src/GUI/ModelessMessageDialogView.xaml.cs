/*
 * Code-behind for a window that adds nothing beyond loading its XAML markup.
 */
namespace SmartCallMonitorApplication.GUI
{
    using System.Windows;

    public partial class ModelessMessageDialogView : Window
    {
        public ModelessMessageDialogView()
        {
            InitializeComponent();
        }
    }
}
