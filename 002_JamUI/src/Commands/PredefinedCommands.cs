/*
 * Exposes four application-wide commands as static properties for binding: shutdown, license key
 * change, update check and maintenance extension. Each instance is created once, when the class is
 * first used, and every binding shares it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Jam;
using Jam.ExtensionMethods;
using Jam.IO;
using Jam.Security;
using Jam.UI.Properties;

namespace Jam.UI.Commands
{
    public static class PredefinedCommands
    {
        #region Constants

        private const string cCustomerDownloadUrl = "https://downloads.example/customers/downloads.php?language={0}";

        #endregion
        #region Private Static Fields

        private static readonly ICommand cApplicationShutdownCommand = new DelegateCommand(() => Application.Current.Shutdown());
        /// <summary>
        /// Enabled only while IsAvailable on the shared Instance returns true, checked again on
        /// each requery.
        /// </summary>
        private static readonly ICommand cChangeLicenseKeyCommand = new DelegateCommand(
            () => Armadillo.Instance.QuerySerialDialog(),
            () => Armadillo.Instance.IsAvailable());
        /// <summary>
        /// Takes Application.Current.MainWindow as it is at static initialization, so first
        /// touching this class before the main window is set passes whatever that property holds
        /// then.
        /// </summary>
        private static readonly ICommand cCheckForUpdateCommand = new CheckForUpdateManager(Application.Current.MainWindow);
        private static readonly ICommand cExtendMaintenanceCommand = new DelegateCommand(() => ExtendMaintenance());

        #endregion
        #region Public Static Properties

        public static ICommand ApplicationShutdownCommand => cApplicationShutdownCommand;
        public static ICommand ChangeLicenseKeyCommand => cChangeLicenseKeyCommand;
        public static ICommand CheckForUpdateCommand => cCheckForUpdateCommand;
        public static ICommand ExtendMaintenanceCommand => cExtendMaintenanceCommand;

        #endregion
        #region Private Static Methods

        private static void ExtendMaintenance()
        {
            // Fills the {0} placeholder of the address template with the two-letter language code
            // from the UI resources.
            var url = cCustomerDownloadUrl.FormatStringInv(Jam.UI.Properties.Resources.TwoLetterIsoCode);
            try
            {
                Files.Exec("open", url, true);
            }
            catch (Win32Exception)
            {
                // When the address cannot be opened, the user sees a message and the address is
                // put on the clipboard instead.
                MessageBox.Show(Jam.Properties.Resources.AboutDialog_OpenBrowserError, string.Empty);
                Clipboard.SetText(url);
            }
        }

        #endregion
    }
}
