namespace Jam.Utils.PlugIn
{
    /// <summary>
    /// Holds the namespace Jam.Utils.PlugIn, which some files import; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
