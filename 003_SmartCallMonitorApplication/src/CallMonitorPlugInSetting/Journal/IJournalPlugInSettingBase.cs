namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal
{
    /// <summary>
    /// Marks the settings of the journal plug-ins (models, view models and their interfaces).
    /// </summary>
    public interface IJournalPlugInSettingBase : ICallMonitorPlugInSettingBase
    {
    }
}
