namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook
{
    /// <summary>
    /// Settings of the journal plug-in that writes callers into the address book; it has no
    /// settings of its own.
    /// </summary>
    public interface IWriteInSettingAddressbookPlugInSetting : IJournalPlugInSettingBase
    {
    }
}
