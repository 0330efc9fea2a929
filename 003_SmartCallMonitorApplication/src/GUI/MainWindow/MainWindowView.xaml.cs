namespace SmartCallMonitorApplication.GUI.MainWindow
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Threading;
    using DevExpress.Xpf.Ribbon;
    using Jam.DevExpressComponents.Behaviors;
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

            // The ribbon's "Columns" menus get a check item per column of the journal and contact grids.
            Interaction.GetBehaviors(this.RibbonBar.JournalColumnsRibbonMenuButton).Add(new GridControlColumnManager { GridControl = this.JournalList.JournalGridControl });
            Interaction.GetBehaviors(this.RibbonBar.ContactColumnsRibbonMenuButton).Add(new GridControlColumnManager { GridControl = this.ContactList.ContactGridControl });
        }

        #endregion
    }
}
