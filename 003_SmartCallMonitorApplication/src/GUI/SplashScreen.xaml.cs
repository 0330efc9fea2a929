namespace SmartCallMonitorApplication.GUI
{
    using System.Windows;

    /// <summary>
    /// The window shown while the program starts, when the application settings ask for it; it is
    /// closed once the main window exists.
    /// </summary>
    public partial class SplashScreen : Window
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreen"/> class.
        /// </summary>
        public SplashScreen()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
