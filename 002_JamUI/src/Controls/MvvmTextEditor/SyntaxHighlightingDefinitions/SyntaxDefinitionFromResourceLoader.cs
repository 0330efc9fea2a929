/*
 * Loads an AvalonEdit highlighting definition from an XML resource embedded in this assembly, or
 * returns null when no such resource exists.
 */
namespace Jam.UI.Controls.MvvmTextEditor.SyntaxHighlightingDefinitions
{
    using System.Xml;

    using ICSharpCode.AvalonEdit.Highlighting;
    using ICSharpCode.AvalonEdit.Highlighting.Xshd;

    /// <summary>
    /// The syntax definition from resource loader.
    /// </summary>
    public static class SyntaxDefinitionFromResourceLoader
    {
        /// <summary>
        /// The load highlighting definition.
        /// </summary>
        /// <param name="pResourceName">
        /// The p resource name.
        /// </param>
        /// <returns>
        /// The <see cref="IHighlightingDefinition"/>.
        /// </returns>
        public static IHighlightingDefinition LoadHighlightingDefinition(string pResourceName)
        {
            IHighlightingDefinition lHighlightingDefinition;
            var lLoaderType = typeof(SyntaxDefinitionFromResourceLoader);
            // The resource is looked up under this class's namespace, so an argument such as
            // "Sql.xshd" is searched for as
            // "Jam.UI.Controls.MvvmTextEditor.SyntaxHighlightingDefinitions.Sql.xshd".
            var lResourceName = lLoaderType.Namespace + "." + pResourceName;
            using (var lStream = lLoaderType.Assembly.GetManifestResourceStream(lResourceName))
            {
                // A missing resource gives null instead of an exception, so callers must check the
                // result.
                if (lStream == null)
                {
                    return null;
                }

                using (var lTextReader = new XmlTextReader(lStream))
                {
                    // HighlightingManager.Instance resolves references to other registered
                    // definitions.
                    lHighlightingDefinition = HighlightingLoader.Load(lTextReader, HighlightingManager.Instance);
                }
            }

            return lHighlightingDefinition;
        }
    }
}
