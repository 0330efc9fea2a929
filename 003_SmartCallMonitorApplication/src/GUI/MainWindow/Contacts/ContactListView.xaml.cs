namespace SmartCallMonitorApplication.GUI.MainWindow.Contacts
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A <see cref="UserControl"/> used to visualize a <see cref="ContactListViewModel"/> object.
    /// </summary>
    public partial class ContactListView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactListView"/> class.
        /// </summary>
        public ContactListView()
        {
            // Builds the element tree from the paired XAML file. The constructor sets no data
            // context of its own.
            this.InitializeComponent();
        }

        #endregion
    }
}
