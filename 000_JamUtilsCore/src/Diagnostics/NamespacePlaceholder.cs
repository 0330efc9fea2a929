namespace Jam.Diagnostics
{
    /// <summary>
    /// Holds the namespace Jam.Diagnostics, which the event log viewer imports; its types live in the sub-namespaces.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
