/*
 * Tests SettingPlugInRepository. It keeps working copies of the plug-in setting lists for the
 * settings dialog beside the stored lists. Each test starts from RepositoryOnFirstStart, which
 * deletes the five plug-in settings files in the redirected settings folder and then builds a
 * repository. Without stored files, that repository begins from the defaults. Tests change working
 * copies and then apply, cancel or load defaults. A second repository built afterwards reads the
 * stored files, as the next program start would.
 */
using System;
using System.IO;
using System.Linq;
using Jam.IO;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.Core.Settings;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The plug-in settings: the settings dialog's working copies are loaded from the stored lists
    /// (defaults where none are stored), saved on OK, restored on cancel, and replaced by the
    /// defaults on "load defaults".
    /// </summary>
    public class SettingPlugInRepositoryTests
    {
        #region Fields

        /// <summary>
        /// The five files the plug-in settings are stored in; deleting them gives a first start,
        /// and the apply test checks that each exists afterwards.
        /// </summary>
        private static readonly string[] cPlugInFiles =
        {
            "SCM_general_plugins.xml", "SCM_journal_plugins.xml", "SCM_action_plugins.xml",
            "SCM_lookup_plugins.xml", "SCM_missedcalls_plugins.xml"
        };

        #endregion

        #region Helpers

        private static string SettingsFolder
        {
            // Resolves inside the redirected application data folder once
            // ProgramEnvironment.Prepare has run.
            get { return Paths.GetProductPath(Environment.SpecialFolder.ApplicationData); }
        }

        /// <summary>
        /// The repository as the program creates it at start, with no plug-in settings stored yet.
        /// </summary>
        private static SettingPlugInRepository RepositoryOnFirstStart()
        {
            // Must run before SettingsFolder is read, so the files deleted are those of this test
            // run.
            ProgramEnvironment.Prepare();
            foreach (string file in cPlugInFiles)
            {
                File.Delete(Path.Combine(SettingsFolder, file));
            }

            return new SettingPlugInRepository();
        }

        #endregion

        #region Job

        [Fact]
        public void SettingsChangedAndAppliedInOneRunAreLoadedInTheNext()
        {
            SettingPlugInRepository firstRun = RepositoryOnFirstStart();
            NcidMonitorPlugInSettingModel ncid = firstRun.GetSettingModel<NcidMonitorPlugInSettingModel>();
            ncid.NcidServerIpAddress = "127.0.0.1";
            ncid.NcidServerPort = 3333;
            ncid.IsPlugInSettingActivated = true;

            // Applying stores every working copy and clears the changed flag checked below.
            firstRun.EndEditPlugInSettings();
            var nextRun = new SettingPlugInRepository();

            NcidMonitorPlugInSettingModel loaded = nextRun.GetSettingModel<NcidMonitorPlugInSettingModel>();
            Assert.Equal("127.0.0.1", loaded.NcidServerIpAddress);
            // Compared as a decimal, the type the port setting has.
            Assert.Equal(3333m, loaded.NcidServerPort);
            Assert.True(loaded.IsPlugInSettingActivated);
            Assert.False(firstRun.IsPlugInSettingsChanged);
            // Every list is written on apply, not only the one that holds the changed setting.
            Assert.All(cPlugInFiles, pFile => Assert.True(File.Exists(Path.Combine(SettingsFolder, pFile)), pFile));
        }

        #endregion

        #region Rules

        [Fact]
        public void CancelRestoresTheWorkingCopiesFromTheStoredSettings()
        {
            SettingPlugInRepository repository = RepositoryOnFirstStart();
            TextFilePlugInSettingModel textFile = repository.GetSettingModel<TextFilePlugInSettingModel>();
            string storedPath = textFile.TextFile_Path;
            // Only the working copy changes; nothing is applied before the cancel.
            textFile.TextFile_Path = "/tmp/other.txt";

            // Cancel reloads the working copy from the stored settings and clears both change
            // flags.
            repository.CancelEditPlugInSettings();

            Assert.Equal(storedPath, repository.GetSettingModel<TextFilePlugInSettingModel>().TextFile_Path);
            Assert.False(repository.IsPlugInSettingsChanged);
            Assert.False(repository.JournalSettingsChanged);
        }

        [Fact]
        public void LoadedDefaultsReplaceTheWorkingCopiesButAreStoredOnlyWhenApplied()
        {
            SettingPlugInRepository repository = RepositoryOnFirstStart();
            repository.GetSettingModel<NcidMonitorPlugInSettingModel>().NcidServerIpAddress = "127.0.0.1";
            repository.EndEditPlugInSettings();

            // Replaces only the working copies; the default NCID server address is null.
            repository.LoadDefaultSettings();
            string afterDefaults = repository.GetSettingModel<NcidMonitorPlugInSettingModel>().NcidServerIpAddress;
            // A new repository reads the stored lists, which still hold the address applied
            // before.
            string storedBeforeApply = new SettingPlugInRepository().GetSettingModel<NcidMonitorPlugInSettingModel>().NcidServerIpAddress;

            Assert.Null(afterDefaults);
            Assert.Equal("127.0.0.1", storedBeforeApply);
        }

        [Fact]
        public void PlugInMissingFromTheStoredSettingsIsAddedWithItsDefaultsAndStored()
        {
            SettingPlugInRepository firstRun = RepositoryOnFirstStart();
            // The Ref list is the one saved by GeneralPlugInSettings, so saving afterwards leaves
            // a stored file without the NCID setting.
            firstRun.GeneralPlugInSettingListRef.RemoveAll(pModel => pModel is NcidMonitorPlugInSettingModel);
            GeneralPlugInSettings.Default.Save();

            // Building a repository adds the missing plug-in with its defaults and stores it; the
            // store is reloaded so the assert reads the file.
            new SettingPlugInRepository();
            GeneralPlugInSettings.Default.Reload();

            Assert.Single(GeneralPlugInSettings.Default.GeneralPlugInModelList.OfType<NcidMonitorPlugInSettingModel>());
        }

        [Fact]
        public void OnlineLookupMissingFromTheStoredSettingsIsAddedAndTheSettingsCanBeApplied()
        {
            SettingPlugInRepository firstRun = RepositoryOnFirstStart();
            // For models that are not online lookups the ?. gives null, so only the online model
            // with this description is removed.
            firstRun.LookupPlugInSettingListRef.RemoveAll(pModel => (pModel as OnlinePlugInSettingModel)?.OnlinePlugInSettingSpecificDescription == "tel.local.ch");
            LookupPlugInSettings.Default.Save();

            // Applying must work with the re-added model in the working copies.
            new SettingPlugInRepository().EndEditPlugInSettings();
            LookupPlugInSettings.Default.Reload();

            Assert.Single(LookupPlugInSettings.Default.LookupPlugInModelList.OfType<OnlinePlugInSettingModel>(),
                pModel => pModel.OnlinePlugInSettingSpecificDescription == "tel.local.ch");
        }

        [Fact]
        public void OnlineLookupSettingsAreFoundByServiceNameOnly()
        {
            SettingPlugInRepository repository = RepositoryOnFirstStart();

            // Several online models share one type, so asking by type alone throws; a description
            // picks one, and an unknown one gives null.
            Assert.Throws<ArgumentException>(() => repository.GetSettingModel<OnlinePlugInSettingModel>());
            Assert.Equal("41", repository.GetSettingModel<OnlinePlugInSettingModel>("tel.local.ch").Plugin_Online_InternationalPrefix);
            Assert.Null(repository.GetSettingModel<OnlinePlugInSettingModel>("Telefonbuch.de"));
        }

        [Fact]
        public void UpdateChangesTheWorkingAndTheStoredSettingsAlike()
        {
            SettingPlugInRepository repository = RepositoryOnFirstStart();

            // Changes the working copy and the stored model together, as the two asserts below
            // read from each.
            repository.UpdateSettings<NcidMonitorPlugInSettingModel>(pModel => pModel.NcidServerPort = 1012);

            Assert.Equal(1012m, repository.GetSettingModel<NcidMonitorPlugInSettingModel>().NcidServerPort);
            Assert.Equal(1012m, repository.GetSettingModelRef<NcidMonitorPlugInSettingModel>().NcidServerPort);
        }

        [Fact]
        public void ChangeOnTheShownPageIsDetectedByComparingWithTheStoredSettings()
        {
            SettingPlugInRepository repository = RepositoryOnFirstStart();
            // Called first so the change flags start from the applied state.
            repository.SettingsAppliedOrCanceled();
            // Only the shown page is compared, and the NCID setting belongs to the general list.
            repository.CurrentSelectedSettingView = SettingsType.General;

            // Works with a null sender and null arguments; the check compares the working copies
            // with the stored settings.
            repository.OnSettingChanged(null, null);
            bool changedBeforeEdit = repository.GeneralSettingsChanged;
            repository.GetSettingModel<NcidMonitorPlugInSettingModel>().NcidServerPort = 3333;
            repository.OnSettingChanged(null, null);

            Assert.False(changedBeforeEdit);
            Assert.True(repository.GeneralSettingsChanged);
            Assert.True(repository.IsPlugInSettingsChanged);
        }

        #endregion
    }
}
