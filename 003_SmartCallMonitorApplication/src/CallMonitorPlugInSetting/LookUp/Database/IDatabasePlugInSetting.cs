/*
 * Per-user settings for looking up callers in a database: a connection string and the SQL query to
 * run, both strings.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database
{
    using System.Configuration;

    public interface IDatabasePlugInSetting : ILookUpPlugInSettingBase
    {
        #region DataBasePlugIn Properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string Plugin_Database_ConnectionString { get; set; }

        /// <summary>
        /// The query is kept as raw text, and this interface does not parse or check it.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string Plugin_Database_SqlQuery { get; set; }

        #endregion
    }
}
