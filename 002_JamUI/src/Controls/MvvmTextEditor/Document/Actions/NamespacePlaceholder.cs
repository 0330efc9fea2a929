namespace Jam.UI.Controls.MvvmTextEditor.Document.Actions
{
    /// <summary>
    /// Keeps the namespace Jam.UI.Controls.MvvmTextEditor.Document.Actions in the assembly: the basic editor toolbar imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
