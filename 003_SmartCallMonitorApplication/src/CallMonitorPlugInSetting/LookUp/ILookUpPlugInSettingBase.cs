namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp
{
    /// <summary>
    /// Marks the settings of the lookup plug-ins (models, view models and their interfaces).
    /// </summary>
    public interface ILookUpPlugInSettingBase : ICallMonitorPlugInSettingBase
    {
    }
}
