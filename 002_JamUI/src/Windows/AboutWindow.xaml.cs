namespace Jam.UI.Windows
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow
    {
        /// <summary>
        /// InitializeComponent sets the AboutWindowView field to this window's instance.
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent(); 
        }       
    }
}
