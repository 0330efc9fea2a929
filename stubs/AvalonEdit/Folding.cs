// Stand-in for AvalonEdit's ICSharpCode.AvalonEdit.Folding: FoldingManager and XmlFoldingStrategy (the plain text box shows no folds).
namespace ICSharpCode.AvalonEdit.Folding
{
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;

    /// <summary>
    /// Holds the foldings of a text area.
    /// </summary>
    public class FoldingManager
    {
        #region Fields

        private readonly TextArea m_TextArea;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the folding manager of a text area.
        /// </summary>
        /// <param name="pTextArea">The text area.</param>
        private FoldingManager(TextArea pTextArea)
        {
            this.m_TextArea = pTextArea;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a folding manager for the text area.
        /// </summary>
        /// <param name="pTextArea">The text area.</param>
        /// <returns>The folding manager.</returns>
        public static FoldingManager Install(TextArea pTextArea)
        {
            return new FoldingManager(pTextArea);
        }

        #endregion
    }

    /// <summary>
    /// Computes the foldings of an XML document.
    /// </summary>
    public class XmlFoldingStrategy
    {
        /// <summary>
        /// Updates the foldings of the manager from the document; the plain text box shows none.
        /// </summary>
        /// <param name="pManager">The folding manager.</param>
        /// <param name="pDocument">The document.</param>
        public void UpdateFoldings(FoldingManager pManager, TextDocument pDocument)
        {
        }
    }
}
