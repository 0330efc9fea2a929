/*
 * Shows a modal message window built from a CustomizableDialogParams object and reports the user's
 * choice as a MessageBoxResult. The window is centred on the main window when that window is
 * visible, and on the screen otherwise. The OK and Cancel handlers record the result before
 * closing.
 */
using System.Windows;

namespace SmartCallMonitorApplication.GUI.PopUp
{
    /// <summary>
    /// Interaction logic for CustomizableDialog.xaml
    /// </summary>
    public partial class CustomizableDialog : Window
    {
        public CustomizableDialogParams Params { get; set; }

        public CustomizableDialog(CustomizableDialogParams pDialogParams)
        {
            Params = pDialogParams;

            if (Application.Current.MainWindow.IsVisible)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                Owner = Application.Current.MainWindow;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            InitializeComponent();
        }

        private MessageBoxResult m_Result;

        /// <summary>
        /// Because `new` hides Window.ShowDialog and Window.Close, these versions run only through
        /// a CustomizableDialog reference. A window closed by other means keeps the default
        /// MessageBoxResult.None.
        /// </summary>
        public new MessageBoxResult ShowDialog()
        {
            base.ShowDialog();
            return m_Result;
        }

        public MessageBoxResult Show()
        {
            return ShowDialog();
        }

        public new void Close()
        {
            m_Result = MessageBoxResult.Cancel;
            base.Close();
        }

        private void OkButton_OnClick(object pSender, RoutedEventArgs pE)
        {
            m_Result = MessageBoxResult.OK;
            base.Close();
        }

        private void CancelButton_OnClick(object pSender, RoutedEventArgs pE)
        {
            m_Result = MessageBoxResult.Cancel;
            base.Close();
        }
    }
}
