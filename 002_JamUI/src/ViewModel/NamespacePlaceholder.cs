namespace Jam.UI.ViewModel
{
    /// <summary>
    /// Keeps the namespace Jam.UI.ViewModel in the assembly: two settings view models of the program imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
