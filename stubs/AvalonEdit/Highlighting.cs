// Stand-in for AvalonEdit's ICSharpCode.AvalonEdit.Highlighting: named highlighting definitions (kept, not drawn).
namespace ICSharpCode.AvalonEdit.Highlighting
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A syntax highlighting definition.
    /// </summary>
    public interface IHighlightingDefinition
    {
        /// <summary>
        /// Gets the name of the definition.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// Resolves definitions that other definitions refer to by name.
    /// </summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
    }

    /// <summary>
    /// A highlighting definition known by its name.
    /// </summary>
    internal sealed class NamedHighlightingDefinition : IHighlightingDefinition
    {
        /// <summary>
        /// Creates a definition with the given name.
        /// </summary>
        /// <param name="pName">The name.</param>
        public NamedHighlightingDefinition(string pName)
        {
            this.Name = pName;
        }

        /// <summary>
        /// Gets the name of the definition.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// Knows the built-in highlighting definitions by name and by file extension.
    /// </summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        #region Fields

        private static readonly HighlightingManager s_Instance = new HighlightingManager();

        private readonly Dictionary<string, IHighlightingDefinition> m_DefinitionsByName = new Dictionary<string, IHighlightingDefinition>();
        private readonly Dictionary<string, IHighlightingDefinition> m_DefinitionsByExtension = new Dictionary<string, IHighlightingDefinition>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the manager with the built-in definitions.
        /// </summary>
        private HighlightingManager()
        {
            this.Register("XML", ".xml", ".xsl", ".xslt", ".xsd", ".xshd", ".xaml", ".config", ".csproj", ".resx");
            this.Register("C#", ".cs");
            this.Register("HTML", ".htm", ".html");
            this.Register("JavaScript", ".js");
            this.Register("CSS", ".css");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the single manager.
        /// </summary>
        public static HighlightingManager Instance
        {
            get
            {
                return s_Instance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the definition with the given name.
        /// </summary>
        /// <param name="pName">The name, e.g. "XML".</param>
        /// <returns>The definition, or null when the name is unknown.</returns>
        public IHighlightingDefinition GetDefinition(string pName)
        {
            IHighlightingDefinition lDefinition;
            return pName != null && this.m_DefinitionsByName.TryGetValue(pName, out lDefinition) ? lDefinition : null;
        }

        /// <summary>
        /// Gets the definition for a file extension.
        /// </summary>
        /// <param name="pExtension">The extension with its dot, e.g. ".xml".</param>
        /// <returns>The definition, or null when the extension is unknown.</returns>
        public IHighlightingDefinition GetDefinitionByExtension(string pExtension)
        {
            IHighlightingDefinition lDefinition;
            return pExtension != null && this.m_DefinitionsByExtension.TryGetValue(pExtension, out lDefinition) ? lDefinition : null;
        }

        /// <summary>
        /// Registers a definition under its name and extensions.
        /// </summary>
        /// <param name="pName">The name.</param>
        /// <param name="pExtensions">The file extensions.</param>
        private void Register(string pName, params string[] pExtensions)
        {
            IHighlightingDefinition lDefinition = new NamedHighlightingDefinition(pName);
            this.m_DefinitionsByName[pName] = lDefinition;
            foreach (string lExtension in pExtensions)
            {
                this.m_DefinitionsByExtension[lExtension] = lDefinition;
            }
        }

        #endregion
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    using System.Xml;

    /// <summary>
    /// Loads highlighting definitions from XSHD files.
    /// </summary>
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads an XSHD definition and returns it with the name given by its root element.
        /// </summary>
        /// <param name="pReader">The reader on the XSHD document.</param>
        /// <param name="pResolver">Resolves definitions the file refers to (not needed by the stand-in).</param>
        /// <returns>The definition.</returns>
        public static IHighlightingDefinition Load(XmlReader pReader, IHighlightingDefinitionReferenceResolver pResolver)
        {
            pReader.MoveToContent();
            if (pReader.LocalName != "SyntaxDefinition")
            {
                throw new XmlException("The document is not an XSHD highlighting definition.");
            }

            return new NamedHighlightingDefinition(pReader.GetAttribute("name"));
        }
    }
}
