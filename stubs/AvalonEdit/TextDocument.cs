// Stand-in for AvalonEdit's ICSharpCode.AvalonEdit.Document.TextDocument: the text of an editor.
namespace ICSharpCode.AvalonEdit.Document
{
    using System;

    /// <summary>
    /// The document shown in a text editor: it holds the editor's text.
    /// </summary>
    public sealed class TextDocument
    {
        #region Fields

        private readonly Editing.TextArea m_TextArea;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the document of the given text area.
        /// </summary>
        /// <param name="pTextArea">The text area that shows the document.</param>
        internal TextDocument(Editing.TextArea pTextArea)
        {
            this.m_TextArea = pTextArea;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the whole text of the document.
        /// </summary>
        public string Text
        {
            get
            {
                return this.m_TextArea.TextBox.Text;
            }

            set
            {
                this.m_TextArea.TextBox.Text = value ?? string.Empty;
            }
        }

        #endregion
    }
}
