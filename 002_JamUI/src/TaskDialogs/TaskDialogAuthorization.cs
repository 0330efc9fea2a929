/*
 * Holds the username and password entered in an authorization task dialog. The password is copied
 * in through a command that receives the PasswordBox, because WPF's PasswordBox.Password cannot be
 * data-bound.
 */
using Jam.UI.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Jam.UI.TaskDialogs
{
    public class TaskDialogAuthorization : ITaskDialogContent
    {
        private ICommand m_PasswordChangedCommand;

        public string Password
        {
            get;
            set;
        }

        public ICommand PasswordChangedCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return m_PasswordChangedCommand ?? (m_PasswordChangedCommand = new DelegateCommand<PasswordBox>(PasswordChanged, null));
            }
        }

        public string Username
        {
            get;
            set;
        }

        private void PasswordChanged(PasswordBox pPasswordBox)
        {
            // The command parameter must be the PasswordBox itself, because a null parameter would
            // throw here.
            Password = pPasswordBox.Password;
        }
    }
}
