namespace Jam.Observables.Delegates
{
    /// <summary>
    /// Holds the namespace Jam.Observables.Delegates, which the about panel imports; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
