/*
 * Per-user settings contract for exporting contacts to Outlook; it holds only the name of the
 * Outlook folder to use, as a string.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport
{
    using System.Configuration;

    public interface IOutlookPlugInSetting : IActionPlugInSettingBase
    {
        //OutlookPlugIn

        #region OutlookPlugIn properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string Outlook_Select_Folder { get; set; }

        #endregion
    }
}
