/*
 * Per-user setting for the web search action: the search address is held as one string marked
 * UserScopedSetting.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch
{
    using System.Configuration;

    public interface IWebSearchPlugInSetting : IActionPlugInSettingBase
    {
        //WebSearchPlugIn
        #region WebSearchPlugIn properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string WebSearchURL { get; set; }

        #endregion
    }
}
