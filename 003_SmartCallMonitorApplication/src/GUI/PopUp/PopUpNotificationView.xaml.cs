namespace SmartCallMonitorApplication.GUI.PopUp
{
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Jam.UI.Controls;

    /// <summary>
    /// The window to show a notification about a new incoming call.
    /// </summary>
    public partial class PopUpNotificationView : DesktopPopUp
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PopUpNotificationView"/> class.
        /// </summary>
        public PopUpNotificationView()
        {
            // Builds the notice's content from the paired XAML file. The constructor sets nothing
            // else, leaving behaviour to the markup and base type.
            this.InitializeComponent();
        }

        #endregion
    }
}
