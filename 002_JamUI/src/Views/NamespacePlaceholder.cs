namespace Jam.UI.Views
{
    /// <summary>
    /// Keeps the namespace Jam.UI.Views in the assembly: CheckForUpdateManager imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
