namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General
{
    /// <summary>
    /// Marks the settings of the general plug-ins (models, view models and their interfaces).
    /// </summary>
    public interface IGeneralPlugInSettingBase : ICallMonitorPlugInSettingBase
    {
    }
}
