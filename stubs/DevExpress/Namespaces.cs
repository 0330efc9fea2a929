// Stand-in for DevExpress: namespaces that the code imports although it uses nothing from them.
namespace DevExpress.Internal
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Xpf.Editors.Filtering
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Xpf.Grid.Native
{
    /// <summary>
    /// Placeholder so that the namespace exists.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
