namespace SmartCallMonitorApplication.GUI.MainWindow.Slider.PhoneSlider
{
    using System.Windows;
    using System.Windows.Controls;
    using SmartCallMonitorApplication.Core.Manager;
    using SmartCallMonitorApplication.DataAccess;
    using SmartCallMonitorApplication.GUI.MainWindow.Calls.Current;
    using SmartCallMonitorApplication.GUI.MainWindow.Calls.Journal;
    using SmartCallMonitorApplication.GUI.MainWindow.Contacts;

    /// <summary>
    /// A view for the phone detail view.
    /// </summary>
    public partial class PhoneDetailView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneDetailView"/> class.
        /// </summary>
        public PhoneDetailView()
        {
            // Loads the layout from the paired XAML file. The constructor does no other setup, so
            // the panel shows what its markup and received data context provide.
            this.InitializeComponent();
        }
    }
}
