namespace Jam.UI.Controls.MvvmTextEditor.Utils
{
    /// <summary>
    /// Keeps the namespace Jam.UI.Controls.MvvmTextEditor.Utils in the assembly: the two editor toolbars imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
