namespace SmartCallMonitorApplication.GUI.MainWindow.Calls.Current
{
    /// <summary>
    /// Holds the namespace SmartCallMonitorApplication.GUI.MainWindow.Calls.Current, which views import
    /// with a using directive but take no type from.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
