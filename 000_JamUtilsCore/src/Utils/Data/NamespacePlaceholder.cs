namespace Jam.Utils.Data
{
    /// <summary>
    /// Holds the namespace Jam.Utils.Data, which some files import; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
