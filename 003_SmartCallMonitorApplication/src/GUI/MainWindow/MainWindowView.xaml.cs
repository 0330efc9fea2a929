namespace SmartCallMonitorApplication.GUI.MainWindow
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using DevExpress.Xpf.Ribbon;
    using Jam.UI.Behaviors;

    /// <summary>
    /// A <see cref="DXRibbonWindow"/> used to visualize a <see cref="MainWindowViewModel"/> object.
    /// </summary>
    public partial class MainWindowView : DXRibbonWindow
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowView"/> class.
        /// </summary>
        public MainWindowView()
        {
            // Builds the ribbon window's content from XAML. Touching named elements before this
            // call would find their fields still null.
            this.InitializeComponent();
        }

        #endregion
    }
}
