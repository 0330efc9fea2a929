namespace Jam.JamUtilsCore.Controls
{
    /// <summary>
    /// Holds the namespace Jam.JamUtilsCore.Controls, which the about panel imports; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
