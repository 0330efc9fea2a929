// Stand-in for AvalonEdit's ICSharpCode.AvalonEdit.Editing.TextArea: a plain WPF TextBox that shows and edits the text.
namespace ICSharpCode.AvalonEdit.Editing
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ICSharpCode.AvalonEdit.Document;

    /// <summary>
    /// The editing area of a text editor, shown as a plain multi-line text box.
    /// </summary>
    public class TextArea : Control
    {
        #region Fields

        private readonly TextBox m_TextBox;
        private readonly TextDocument m_Document;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty text area.
        /// </summary>
        public TextArea()
        {
            this.m_TextBox = new TextBox();
            this.m_TextBox.AcceptsReturn = true;
            this.m_TextBox.AcceptsTab = true;
            this.m_TextBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.m_TextBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.m_TextBox.SelectionChanged += this.OnTextBoxSelectionChanged;
            this.m_Document = new TextDocument(this);
            this.AddVisualChild(this.m_TextBox);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the selection changes.
        /// </summary>
        public event EventHandler SelectionChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the document shown in the area.
        /// </summary>
        public TextDocument Document
        {
            get
            {
                return this.m_Document;
            }
        }

        /// <summary>
        /// Gets the text box that shows the text.
        /// </summary>
        internal TextBox TextBox
        {
            get
            {
                return this.m_TextBox;
            }
        }

        /// <summary>
        /// Gets the number of visual children: the text box.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the text box as the only visual child.
        /// </summary>
        /// <param name="pIndex">The child index (0).</param>
        /// <returns>The text box.</returns>
        protected override Visual GetVisualChild(int pIndex)
        {
            return this.m_TextBox;
        }

        /// <summary>
        /// Measures the text box.
        /// </summary>
        /// <param name="pConstraint">The available size.</param>
        /// <returns>The size of the text box.</returns>
        protected override Size MeasureOverride(Size pConstraint)
        {
            this.m_TextBox.Measure(pConstraint);
            return this.m_TextBox.DesiredSize;
        }

        /// <summary>
        /// Arranges the text box over the whole area.
        /// </summary>
        /// <param name="pArrangeBounds">The final size.</param>
        /// <returns>The final size.</returns>
        protected override Size ArrangeOverride(Size pArrangeBounds)
        {
            this.m_TextBox.Arrange(new Rect(pArrangeBounds));
            return pArrangeBounds;
        }

        /// <summary>
        /// Passes the selection change of the text box on.
        /// </summary>
        /// <param name="pSender">The text box.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private void OnTextBoxSelectionChanged(object pSender, RoutedEventArgs pEventArgs)
        {
            EventHandler lHandler = this.SelectionChanged;
            if (lHandler != null)
            {
                lHandler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
