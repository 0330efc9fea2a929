/*
 * Keeps copies of the settings folder's files in a backup subfolder of it. CreateBackup copies
 * every top-level file into a new folder named after the current local time. It then prunes the
 * oldest dated folder once the number of folders passes MaxNumberOfBackups, and failures in either
 * step are only written to the debug output. The journal and contacts backups instead copy a
 * single file straight into the backup root, overwrite the previous copy, and let exceptions
 * propagate.
 */
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using System;
using System.IO;
using System.Linq;

namespace SmartCallMonitorApplication.Core.Manager
{
    public class BackupManager
    {
        public static Int32 MaxNumberOfBackups { get; set; }

        /// <summary>
        /// Creates the backup folder on first access, so every caller can rely on it existing.
        /// </summary>
        public static String BackupDirPath
        {
            get
            {
                String backUpDir = Path.Combine(SettingsHelper.SettingsPath, "backup");
                if (!Directory.Exists(backUpDir))
                {
                    Directory.CreateDirectory(backUpDir);
                }
                return backUpDir;
            }
        }

        public static void CreateBackup()
        {
            try
            {
                var settingDir = new DirectoryInfo(SettingsHelper.SettingsPath);
                var backupDir = GetNewBackupDir();
                
                // Only files directly in the settings folder are copied, so the backup subfolder
                // is not copied into itself. Two backups made in the same second share a folder,
                // and the later copy overwrites the earlier one.
                foreach (var file in settingDir.EnumerateFiles())
                {
                    var newFile = new FileInfo(Path.Combine(backupDir.FullName ,file.Name));
                    file.CopyTo(newFile.FullName, true);
                }
                DeleteOldestBackup();
            }
            catch(Exception e)
            {
                DebugHelper.WriteLine(e);
            }
        }

        private static void DeleteOldestBackup()
        {
            try
            {
                DirectoryInfo backupDir = new DirectoryInfo(BackupDirPath);
                
                DirectoryInfo[] folders = backupDir.GetDirectories();
                int numberOfBackups = folders.Length;
                // At most one folder is removed per call, so each new backup lowers the surplus by
                // only one.
                if (numberOfBackups > MaxNumberOfBackups)
                {
                    // Reduces the folders pairwise to the one whose name parses to the earlier
                    // timestamp, and keeps the second folder on a tie.
                    DirectoryInfo oldestDir = folders.ToList().Aggregate((info1, info2) =>
                    {
                        DateTime info1Date;
                        DateTime info2Date;
                        if (DateTime.TryParseExact(info1.Name, "yyyy-MM-dd HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out info1Date) 
                            && DateTime.TryParseExact(info2.Name, "yyyy-MM-dd HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out info2Date))
                        {
                            if (info1Date < info2Date)
                            {
                                return info1;
                            }
                            else
                            {
                                return info2;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    });
                    // Files are deleted first because a non-recursive Delete only removes an empty
                    // folder.
                    foreach(FileInfo file in oldestDir.GetFiles())
                    {
                        file.Delete();
                    }
                    oldestDir.Delete();
                }
            }
            catch (Exception e)
            {
                DebugHelper.WriteLine(e);
            }
        }

        private static DirectoryInfo GetNewBackupDir()
        {
            var now = DateTime.Now;
            // This format must match the one parsed in DeleteOldestBackup, or pruning cannot order
            // the folders.
            var dirName = now.ToString("yyyy-MM-dd HH-mm-ss");
            return Directory.CreateDirectory(Path.Combine(BackupDirPath, dirName));
        }

        public static void CreateJournalBackup()
        {
            // Copied to the backup root, not a dated folder; an existing copy there is replaced.
            String journalPath = Directory.GetFiles(SettingsHelper.SettingsPath).ToList().Find(path => path.EndsWith("SCM_journal.xml"));
            // Find yields null when no file path ends with the journal name, and the first match
            // wins if several do.
            if(!journalPath.IsNullOrEmpty())
            {
                String newJournalPath = Path.Combine(BackupDirPath, "SCM_journal.xml");
                File.Copy(journalPath, newJournalPath, true);
            }
        }

        public static void CreateContactsBackup()
        {
            // Same scheme as the journal backup, applied to the contacts file.
            String contactsPath = Directory.GetFiles(SettingsHelper.SettingsPath).ToList().Find(path => path.EndsWith("SCM_contacts.xml"));
            if (!contactsPath.IsNullOrEmpty())
            {
                String newContactsPath = Path.Combine(BackupDirPath, "SCM_contacts.xml");
                File.Copy(contactsPath, newContactsPath, true);
            }
        }
    }
}
