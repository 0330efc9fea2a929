using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.GUI.MainWindow.MainMenu;
using SmartCallMonitorApplication.Properties;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The edition's statistics: the main menu offers the statistics view, and the main window
    /// reopens it as the last screen, only while VersionManager allows the statistics.
    /// </summary>
    public class EditionTests
    {
        #region Helpers

        /// <summary>
        /// The main menu as the main window builds it, with the statistics stored as the last
        /// screen of an earlier run.
        /// </summary>
        private static MainMenuViewModel OpenAfterStatistics(out VisibilityManager pVisibilityManager)
        {
            ProgramEnvironment.Prepare();
            Settings.Default.MainMenuSettings = new MainMenuSettings { Statistics = true };
            pVisibilityManager = new VisibilityManager();
            return new MainMenuViewModel(pVisibilityManager);
        }

        #endregion

        #region Job

        [Fact]
        public void FreeEditionNeitherOffersNorReopensTheStatistics()
        {
            VisibilityManager visibilityManager;
            MainMenuViewModel mainMenu = OpenAfterStatistics(out visibilityManager);

            Assert.False(mainMenu.ChangeToStatisticsCommand.CanExecute(null));
            Assert.Equal(VisibilityManager.ViewType.JOURNAL, VisibilityManager.CurrentView);
            Assert.True(visibilityManager.Journal);
            Assert.False(visibilityManager.Statistics);
        }

        #endregion

        #region Rules

        [Fact]
        public void AnEditionWithStatisticsOffersAndReopensThem()
        {
            VersionManager.IsStatisticsAvailable = true;
            try
            {
                VisibilityManager visibilityManager;
                MainMenuViewModel mainMenu = OpenAfterStatistics(out visibilityManager);

                Assert.True(mainMenu.ChangeToStatisticsCommand.CanExecute(null));
                Assert.Equal(VisibilityManager.ViewType.STATISTICS, VisibilityManager.CurrentView);
                Assert.True(visibilityManager.Statistics);
            }
            finally
            {
                VersionManager.IsStatisticsAvailable = false;
            }
        }

        #endregion
    }
}
