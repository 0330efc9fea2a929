using System.Windows;
using System.Windows.Controls;

namespace Jam.UI.TaskDialogs
{
    /// <summary>
    /// Interaction logic for TaskDialogWindow.xaml
    /// </summary>
    public partial class TaskDialogWindow
    {
        #region Constructor
        /// <summary>
        /// The XAML names this window "Window", so that field refers to the instance itself.
        /// </summary>
        public TaskDialogWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Hands each change of a log-in's password to its <see cref="TaskDialogAuthorization.PasswordChangedCommand"/>,
        /// with the password box as parameter.
        /// </summary>
        /// <param name="pSender">The password box of a log-in item.</param>
        /// <param name="pEventArgs">Not used.</param>
        private void PasswordBoxPasswordChanged(object pSender, RoutedEventArgs pEventArgs)
        {
            PasswordBox lPasswordBox = (PasswordBox)pSender;
            TaskDialogAuthorization lAuthorization = lPasswordBox.DataContext as TaskDialogAuthorization;
            if (lAuthorization != null)
            {
                lAuthorization.PasswordChangedCommand.Execute(lPasswordBox);
            }
        }
        #endregion
    }
}
