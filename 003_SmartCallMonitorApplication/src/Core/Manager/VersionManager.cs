/*
 * Holds global on/off switches for optional features, all off by default; any code can turn one on
 * through its public setter.
 */
namespace SmartCallMonitorApplication.Core.Manager
{
    /// <summary>
    ///     Manages the features of the this version.
    /// </summary>
    public static class VersionManager
    {
        static VersionManager()
        {
            // The static constructor runs before first access, so each flag reads false until
            // something sets it.
            IsExternalApplicationAvailable = false;
            IsDatabaseLookupPluginAvailable = false;
            IsStatisticsAvailable = false;
            IsJournalExportAvailable = false;
            IsContactsExportAvailable = false;
        }

        public static bool IsExternalApplicationAvailable { get; set; }

        public static bool IsDatabaseLookupPluginAvailable { get; set; }

        public static bool IsStatisticsAvailable { get; set; }

        public static bool IsJournalExportAvailable { get; set; }

        public static bool IsContactsExportAvailable { get; set; }
    }
}
