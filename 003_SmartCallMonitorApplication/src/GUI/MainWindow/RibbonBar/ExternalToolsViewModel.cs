/*
 * Launches the Windows Control Panel telephony applet by running control.exe from the system32
 * folder under %windir% with telephon.cpl as its argument. The ribbon binds to a lazily created
 * command, which calls the static launcher and can block until the launched process exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Core.ViewModelBase;

namespace SmartCallMonitorApplication.GUI.MainWindow.RibbonBar
{
    public class ExternalToolsViewModel : ViewModel
    {
        private ICommand m_OpenPhoneAndModemOptionsCommand;
        public ICommand OpenPhoneAndModemOptionsCommand
        {
            get
            {
                // The command is built on first read and cached. It always passes true, so running
                // it blocks the calling thread until the applet process ends.
                return m_OpenPhoneAndModemOptionsCommand ??
                       (m_OpenPhoneAndModemOptionsCommand = new DelegateCommand(p => ExecuteOpenPhoneAndModemOptionsCommand(true)));
            }
        }

        private static void ExecuteOpenPhoneAndModemOptionsCommand(bool pWaitForExit)
        {
            var systemDir = Path.Combine(Environment.GetEnvironmentVariable("windir"), "system32");
            var controlPanelFilePath = Path.Combine(systemDir, "control.exe");
            // If control.exe is not there, the command does nothing and shows no error.
            if (!File.Exists(controlPanelFilePath))
            {
                return;
            }
            var info = new ProcessStartInfo
            {
                FileName = controlPanelFilePath,
                Arguments = "telephon.cpl",
            };

            var process = Process.Start(info);
            if (!pWaitForExit)
            {
                return;
            }

            // Process.Start can return null when it starts no new process, which leaves nothing to
            // wait on.
            if (process == null)
            {
                return;
            }

            if (!process.HasExited)
            {
                process.WaitForExit();
            }
        }
    }
}
