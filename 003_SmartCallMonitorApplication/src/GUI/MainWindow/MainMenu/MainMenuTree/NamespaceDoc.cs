namespace SmartCallMonitorApplication.GUI.MainWindow.MainMenu.MainMenuTree
{
    /// <summary>
    /// Holds the namespace SmartCallMonitorApplication.GUI.MainWindow.MainMenu.MainMenuTree, which views import
    /// with a using directive but take no type from.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
