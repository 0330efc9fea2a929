using System.Windows;

namespace Jam.UI.Controls
{
    /// <summary>
    /// A notification window for the desktop: it shows in the bottom right corner of the work area, stays on top
    /// and has no taskbar button.
    /// </summary>
    public class DesktopPopUp : Window
    {
        #region Constructor
        /// <summary>
        /// Creates the pop-up as a borderless, topmost window without a taskbar button that is sized to its content.
        /// </summary>
        public DesktopPopUp()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.Manual;

            IsVisibleChanged += OnIsVisibleChanged;
            SizeChanged += (pSender, pEventArgs) => PlaceInCorner();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Places the window each time it becomes visible.
        /// </summary>
        /// <param name="pSender">This window.</param>
        /// <param name="pEventArgs">The old and new visibility.</param>
        private void OnIsVisibleChanged(object pSender, DependencyPropertyChangedEventArgs pEventArgs)
        {
            if (!IsVisible)
            {
                return;
            }

            PlaceInCorner();
        }

        /// <summary>
        /// Moves the window to the bottom right corner of the primary screen's work area.
        /// </summary>
        private void PlaceInCorner()
        {
            Rect lWorkArea = SystemParameters.WorkArea;
            Left = lWorkArea.Right - ActualWidth;
            Top = lWorkArea.Bottom - ActualHeight;
        }
        #endregion
    }
}
