// Stand-in for AvalonEdit's ICSharpCode.AvalonEdit.TextEditor: a plain text editor over a WPF TextBox.
namespace ICSharpCode.AvalonEdit
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;
    using ICSharpCode.AvalonEdit.Highlighting;

    /// <summary>
    /// A text editor: a text area with a document, options and a syntax highlighting definition (which the
    /// stand-in keeps but does not draw).
    /// </summary>
    public class TextEditor : Control
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="SyntaxHighlighting"/> property.
        /// </summary>
        public static readonly DependencyProperty SyntaxHighlightingProperty = DependencyProperty.Register("SyntaxHighlighting", typeof(IHighlightingDefinition), typeof(TextEditor));

        /// <summary>
        /// Identifies the <see cref="IsReadOnly"/> property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false, OnIsReadOnlyChanged));

        /// <summary>
        /// Identifies the <see cref="WordWrap"/> property.
        /// </summary>
        public static readonly DependencyProperty WordWrapProperty = DependencyProperty.Register("WordWrap", typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false, OnWordWrapChanged));

        /// <summary>
        /// Identifies the <see cref="ShowLineNumbers"/> property.
        /// </summary>
        public static readonly DependencyProperty ShowLineNumbersProperty = DependencyProperty.Register("ShowLineNumbers", typeof(bool), typeof(TextEditor));

        #endregion

        #region Fields

        private readonly TextArea m_TextArea;
        private readonly TextEditorOptions m_Options = new TextEditorOptions();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty editor.
        /// </summary>
        public TextEditor()
        {
            this.m_TextArea = new TextArea();
            this.m_TextArea.TextBox.TextChanged += this.OnTextBoxTextChanged;
            // The text box shows the editor's background; without one it keeps the window colour.
            this.m_TextArea.TextBox.SetBinding(BackgroundProperty, new System.Windows.Data.Binding { Source = this, Path = new PropertyPath(BackgroundProperty), TargetNullValue = SystemColors.WindowBrush });
            this.AddVisualChild(this.m_TextArea);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the text changes.
        /// </summary>
        public event EventHandler TextChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the whole text.
        /// </summary>
        public string Text
        {
            get
            {
                return this.m_TextArea.Document.Text;
            }

            set
            {
                this.m_TextArea.Document.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected text; setting it replaces the selection.
        /// </summary>
        public string SelectedText
        {
            get
            {
                return this.m_TextArea.TextBox.SelectedText;
            }

            set
            {
                this.m_TextArea.TextBox.SelectedText = value;
            }
        }

        /// <summary>
        /// Gets or sets the start offset of the selection.
        /// </summary>
        public int SelectionStart
        {
            get
            {
                return this.m_TextArea.TextBox.SelectionStart;
            }

            set
            {
                this.m_TextArea.TextBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the syntax highlighting definition.
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting
        {
            get
            {
                return (IHighlightingDefinition)this.GetValue(SyntaxHighlightingProperty);
            }

            set
            {
                this.SetValue(SyntaxHighlightingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the text can be edited.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (bool)this.GetValue(IsReadOnlyProperty);
            }

            set
            {
                this.SetValue(IsReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether long lines wrap at the editor's width.
        /// </summary>
        public bool WordWrap
        {
            get
            {
                return (bool)this.GetValue(WordWrapProperty);
            }

            set
            {
                this.SetValue(WordWrapProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether line numbers are shown (the stand-in keeps the setting but draws no margin).
        /// </summary>
        public bool ShowLineNumbers
        {
            get
            {
                return (bool)this.GetValue(ShowLineNumbersProperty);
            }

            set
            {
                this.SetValue(ShowLineNumbersProperty, value);
            }
        }

        /// <summary>
        /// Gets the text area.
        /// </summary>
        public TextArea TextArea
        {
            get
            {
                return this.m_TextArea;
            }
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        public TextDocument Document
        {
            get
            {
                return this.m_TextArea.Document;
            }
        }

        /// <summary>
        /// Gets the editor options.
        /// </summary>
        public TextEditorOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        /// <summary>
        /// Gets the number of visual children: the text area.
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
        /// Selects the text from an offset on, and puts the caret at the end of the selection.
        /// </summary>
        /// <param name="pStart">The offset of the first selected character.</param>
        /// <param name="pLength">The number of selected characters.</param>
        public void Select(int pStart, int pLength)
        {
            this.m_TextArea.TextBox.Select(pStart, pLength);
        }

        /// <summary>
        /// Scrolls so that a line is visible.
        /// </summary>
        /// <param name="pLine">The line, counted from 1.</param>
        /// <param name="pColumn">The column, counted from 1 (the text box scrolls by lines only).</param>
        public void ScrollTo(int pLine, int pColumn)
        {
            // LineCount is -1 until the text box is laid out; then there is nothing to scroll.
            int lLineIndex = System.Math.Max(pLine - 1, 0);
            if (lLineIndex < this.m_TextArea.TextBox.LineCount)
            {
                this.m_TextArea.TextBox.ScrollToLine(lLineIndex);
            }
        }

        /// <summary>
        /// Raises <see cref="TextChanged"/>.
        /// </summary>
        /// <param name="pEventArgs">The event arguments.</param>
        protected virtual void OnTextChanged(EventArgs pEventArgs)
        {
            EventHandler lHandler = this.TextChanged;
            if (lHandler != null)
            {
                lHandler(this, pEventArgs);
            }
        }

        /// <summary>
        /// Gets the text area as the only visual child.
        /// </summary>
        /// <param name="pIndex">The child index (0).</param>
        /// <returns>The text area.</returns>
        protected override Visual GetVisualChild(int pIndex)
        {
            return this.m_TextArea;
        }

        /// <summary>
        /// Measures the text area.
        /// </summary>
        /// <param name="pConstraint">The available size.</param>
        /// <returns>The size of the text area.</returns>
        protected override Size MeasureOverride(Size pConstraint)
        {
            this.m_TextArea.Measure(pConstraint);
            return this.m_TextArea.DesiredSize;
        }

        /// <summary>
        /// Arranges the text area over the whole editor.
        /// </summary>
        /// <param name="pArrangeBounds">The final size.</param>
        /// <returns>The final size.</returns>
        protected override Size ArrangeOverride(Size pArrangeBounds)
        {
            this.m_TextArea.Arrange(new Rect(pArrangeBounds));
            return pArrangeBounds;
        }

        /// <summary>
        /// Passes a text change of the text box on as <see cref="OnTextChanged"/>.
        /// </summary>
        /// <param name="pSender">The text box.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private void OnTextBoxTextChanged(object pSender, TextChangedEventArgs pEventArgs)
        {
            this.OnTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Passes the read-only state to the text box.
        /// </summary>
        /// <param name="pDependencyObject">The editor.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnIsReadOnlyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            ((TextEditor)pDependencyObject).m_TextArea.TextBox.IsReadOnly = (bool)pEventArgs.NewValue;
        }

        /// <summary>
        /// Passes the wrapping to the text box.
        /// </summary>
        /// <param name="pDependencyObject">The editor.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnWordWrapChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            ((TextEditor)pDependencyObject).m_TextArea.TextBox.TextWrapping = (bool)pEventArgs.NewValue ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        #endregion
    }

    /// <summary>
    /// Options of a text editor.
    /// </summary>
    public class TextEditorOptions
    {
        /// <summary>
        /// Gets or sets whether URLs in the text are shown as links.
        /// </summary>
        public bool EnableHyperlinks { get; set; }

        /// <summary>
        /// Gets or sets whether e-mail addresses in the text are shown as links.
        /// </summary>
        public bool EnableEmailHyperlinks { get; set; }

        /// <summary>
        /// Gets or sets whether line ends are marked (the stand-in keeps the setting but draws no marks).
        /// </summary>
        public bool ShowEndOfLine { get; set; }
    }
}
