/*
 * Per-user settings for the NCID monitor: the server address as a string, and the port and timeout
 * as decimals.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID
{
    using System.Configuration;

    public interface INcidMonitorPlugInSetting : IGeneralPlugInSettingBase
    {
        // NCIDMonitorPlugIn
        #region NCIDMonitorPlugIn Properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string NcidServerIpAddress { get; set; }

        /// <summary>
        /// The port is a decimal rather than an int, so code that opens a connection must convert
        /// it to an integer port number.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        decimal NcidServerPort { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        decimal NcidTimeoutTime { get; set; }

        #endregion

    }
}
