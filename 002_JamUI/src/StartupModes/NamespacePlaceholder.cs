namespace Jam.UI.StartupModes
{
    /// <summary>
    /// Keeps the namespace Jam.UI.StartupModes in the assembly: CheckForUpdateManager imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
