namespace SmartCallMonitorApplication.GUI.MainWindow.RibbonBar
{
    using System.Windows.Controls;

    /// <summary>
    /// The ribbon of the main window: its pages for the journal, the contacts, the switchboard, the
    /// statistics, extras and help. Its data context is the main window's view model.
    /// </summary>
    public partial class RibbonBarView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonBarView"/> class.
        /// </summary>
        public RibbonBarView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
