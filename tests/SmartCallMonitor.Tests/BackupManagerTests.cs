/*
 * Tests BackupManager.CreateBackup against real folders on disk. Each test first calls
 * PrepareFolders to empty the settings and backup folders and seed settings files and named backup
 * folders, then sets the static MaxNumberOfBackups, runs CreateBackup and checks the backup folder
 * names. All the tests share those folders and that static limit, so each one resets both before
 * it acts.
 */
using System;
using System.IO;
using System.Linq;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.Manager;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The backup of the settings folder at start: a dated copy of its files, and the oldest copy
    /// dropped once there are more than the limit.
    /// </summary>
    public class BackupManagerTests
    {
        #region Helpers

        /// <summary>
        /// The settings folder holding only the given files, and a backup folder holding only the
        /// given dated backups.
        /// </summary>
        private static void PrepareFolders(string[] pSettingsFiles, params string[] pBackupNames)
        {
            ProgramEnvironment.Prepare();
            // Only the top-level files of the settings folder are deleted, while every folder
            // under the backup path goes with all its contents.
            foreach (string file in Directory.GetFiles(SettingsHelper.SettingsPath))
            {
                File.Delete(file);
            }
            foreach (string folder in Directory.GetDirectories(BackupManager.BackupDirPath))
            {
                Directory.Delete(folder, true);
            }
            foreach (string file in pSettingsFiles)
            {
                File.WriteAllText(Path.Combine(SettingsHelper.SettingsPath, file), "<settings />");
            }
            foreach (string name in pBackupNames)
            {
                string folder = Path.Combine(BackupManager.BackupDirPath, name);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "SCM_journal.xml"), "<settings />");
            }
        }

        private static string[] BackupNames()
        {
            // Names in the form "yyyy-MM-dd HH-mm-ss" sort oldest first as strings, so index 0 is
            // the oldest backup and Last() is the newest.
            return Directory.GetDirectories(BackupManager.BackupDirPath).Select(Path.GetFileName).OrderBy(pName => pName).ToArray();
        }

        #endregion

        #region Job

        [Fact]
        public void StartCopiesEverySettingsFileIntoANewDatedBackupAndDropsTheOldestBeyondTheLimit()
        {
            // Five seeded backups plus the new one make six, one over the limit of 5, so exactly
            // one backup is expected to go: the oldest, 2020-01-01.
            PrepareFolders(new[] { "SCM_journal.xml", "SCM_contacts.xml", "SCM_general_plugins.xml" },
                "2020-01-01 10-00-00", "2020-01-02 10-00-00", "2020-01-03 10-00-00", "2020-01-04 10-00-00", "2020-01-05 10-00-00");
            // As App.OnStartup sets it.
            BackupManager.MaxNumberOfBackups = 5;
            // The folder name keeps only whole seconds, so the parsed time can fall before this
            // moment; the range below starts two seconds back in all.
            DateTime before = DateTime.Now.AddSeconds(-1);

            BackupManager.CreateBackup();

            string[] backups = BackupNames();
            Assert.Equal(5, backups.Length);
            Assert.DoesNotContain("2020-01-01 10-00-00", backups);
            string newest = backups.Last();
            DateTime created = DateTime.ParseExact(newest, "yyyy-MM-dd HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(created, before.AddSeconds(-1), DateTime.Now);
            // Every settings file is expected in the new backup, listed here in sorted order to
            // match the OrderBy.
            Assert.Equal(new[] { "SCM_contacts.xml", "SCM_general_plugins.xml", "SCM_journal.xml" },
                Directory.GetFiles(Path.Combine(BackupManager.BackupDirPath, newest)).Select(Path.GetFileName).OrderBy(pName => pName));
        }

        #endregion

        #region Rules

        [Fact]
        public void NoBackupIsDroppedWhileTheLimitIsNotExceeded()
        {
            PrepareFolders(new[] { "SCM_journal.xml" }, "2020-01-01 10-00-00");
            BackupManager.MaxNumberOfBackups = 2;

            BackupManager.CreateBackup();

            Assert.Equal(2, BackupNames().Length);
            // One old backup plus the new one equals the limit of 2, so the old one stays and
            // sorts first.
            Assert.Equal("2020-01-01 10-00-00", BackupNames()[0]);
        }

        [Fact]
        public void FolderWithoutADateInItsNameKeepsEveryBackup()
        {
            PrepareFolders(new[] { "SCM_journal.xml" }, "2020-01-01 10-00-00", "my copy");
            BackupManager.MaxNumberOfBackups = 1;

            BackupManager.CreateBackup();

            // Three folders (the old one, the undated one and the new one) are expected despite a
            // limit of 1, so a folder name that is no date stops any backup from being dropped.
            Assert.Equal(3, BackupNames().Length);
        }

        #endregion
    }
}
