namespace Jam.UI.ErrorReporting.Controllers
{
    /// <summary>
    /// Keeps the namespace Jam.UI.ErrorReporting.Controllers in the assembly: CheckForUpdateManager imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
