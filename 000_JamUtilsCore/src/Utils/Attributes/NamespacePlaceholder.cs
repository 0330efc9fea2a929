namespace Jam.Utils.Attributes
{
    /// <summary>
    /// Holds the namespace Jam.Utils.Attributes, which some files import; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
