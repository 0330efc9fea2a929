namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action
{
    /// <summary>
    /// Marks the settings of the action plug-ins (models, view models and their interfaces).
    /// </summary>
    public interface IActionPlugInSettingBase : ICallMonitorPlugInSettingBase
    {
    }
}
