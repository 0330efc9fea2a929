// Stand-in for AvalonEdit: namespaces that the code imports although it uses nothing from them.
namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace ICSharpCode.AvalonEdit.Search
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
