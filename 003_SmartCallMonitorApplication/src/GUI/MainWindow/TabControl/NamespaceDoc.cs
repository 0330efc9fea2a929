namespace SmartCallMonitorApplication.GUI.MainWindow.TabControl
{
    /// <summary>
    /// Holds the namespace SmartCallMonitorApplication.GUI.MainWindow.TabControl, which views import
    /// with a using directive but take no type from.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
