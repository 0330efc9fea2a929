namespace Jam.Utils.SerializeHelper
{
    /// <summary>
    /// Holds the namespace Jam.Utils.SerializeHelper, which some files import; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
