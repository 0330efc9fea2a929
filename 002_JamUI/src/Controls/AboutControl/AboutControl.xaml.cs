namespace Jam.UI.Controls.AboutControl
{
    /// <summary>
    /// Interaction logic for AboutControl.xaml
    /// </summary>
    public partial class AboutControl
    {
        /// <summary>
        /// InitializeComponent must run first, because it builds the content declared in the XAML.
        /// </summary>
        public AboutControl()
        {
            InitializeComponent();
        }
    }
}
