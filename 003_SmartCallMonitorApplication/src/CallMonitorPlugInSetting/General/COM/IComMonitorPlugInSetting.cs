/*
 * Per-user settings for a monitor that listens on a serial COM port: the port name and an
 * initialisation string, both kept as strings.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM
{
    using System.Configuration;

    public interface IComMonitorPlugInSetting : IGeneralPlugInSettingBase
    {
        // COMMonitorPlugIn
        #region COMMonitorPlugIn Properties


        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string COM_Port { get; set; }

        /// <summary>
        /// The initialisation string is stored as entered, with no parsing at this level.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string COM_InitalisationString { get; set; }

        #endregion
    }
}
