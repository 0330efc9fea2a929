namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls
{
    /// <summary>
    /// Marks the settings of the missed-calls plug-ins (models, view models and their interfaces).
    /// </summary>
    public interface IMissedCallsPlugInSettingBase : ICallMonitorPlugInSettingBase
    {
    }
}
