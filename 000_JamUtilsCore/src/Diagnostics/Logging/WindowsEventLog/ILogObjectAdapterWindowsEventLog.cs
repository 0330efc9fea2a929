namespace Jam.Diagnostics.Logging.WindowsEventLog
{
    /// <summary>
    /// An object that an event log entry of the Windows event log carries besides its own data.
    /// </summary>
    public interface ILogObjectAdapterWindowsEventLog
    {
    }
}
