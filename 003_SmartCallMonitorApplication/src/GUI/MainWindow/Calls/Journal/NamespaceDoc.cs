namespace SmartCallMonitorApplication.GUI.MainWindow.Calls.Journal
{
    /// <summary>
    /// Holds the namespace SmartCallMonitorApplication.GUI.MainWindow.Calls.Journal, which views import
    /// with a using directive but take no type from.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
