namespace SmartCallMonitorApplication.GUI.MainWindow.MainMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using SmartCallMonitorApplication.GUI.MainWindow.MainMenu;
    using SmartCallMonitorApplication.GUI.MainWindow.MainMenu.MainMenuTree;
    using DevExpress.Xpf.Bars;
    using SmartCallMonitorApplication.Core.SystemManager;
    using Jam.DevExpressComponents.Buttons;

    /// <summary>
    /// A <see cref="UserControl"/> used to visualize a <see cref="MainMenuViewModel"/> object.
    /// </summary>
    public partial class MainMenuView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the "MainMenuView" class.
        /// </summary>
        public MainMenuView()
        {
            // Creates the controls declared in the paired XAML file and assigns its named fields.
            // Any code added to this constructor must come after this call.
            this.InitializeComponent();
        }
    }
}
