/*
 * Extends the AvalonEdit TextEditor so Text, SelectedText and SelectionStart can be bound in MVVM
 * through INotifyPropertyChanged. Text changes are announced from the OnTextChanged override, and
 * every TextArea selection change announces both selection properties. Setting Text while the
 * highlighting is named "XML" also installs a FoldingManager on first use and recomputes XML folds
 * over the Document.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Linq.Expressions;
using Jam.ExtensionMethods;

namespace Jam.UI.Controls.MvvmTextEditor {
    /// <summary>
    ///     Class to create a text editor that supports MVVM.
    /// </summary>
    public sealed class MvvmTextEditor : TextEditor, INotifyPropertyChanged {
        #region Properties

        /// <summary>Gets or sets the text of the entire document.Using <see cref="XmlFoldingStrategy"/> for Folding.</summary>
        public new string Text {
            get { return base.Text; }
            set {
                base.Text = value;

                // Folds are only computed when a highlighting definition is set and its Name
                // equals "XML" exactly; null highlighting or any other language leaves folding
                // untouched.
                if (SyntaxHighlighting != null) {
                    if (SyntaxHighlighting.Name.Equals("XML")) {
                        // The manager is installed once and kept in m_FoldingManager; later sets
                        // reuse it instead of installing another on the same TextArea.
                        if (m_FoldingManager == null) {
                            // Install the Folding Manager in the Text Area
                            m_FoldingManager = FoldingManager.Install(TextArea);
                            // Update the Folding
                            m_FoldingStrategy.UpdateFoldings(m_FoldingManager, Document);
                        }
                        else {
                            // Update the Folding
                            m_FoldingStrategy.UpdateFoldings(m_FoldingManager, Document);
                        }
                    }
                }
            }
        }

        public new string SelectedText {
            get { return base.SelectedText; }
            set {
                // Null is ignored and an equal value is skipped, so no PropertyChanged is raised
                // for a no-op assignment.
                if (value != null) {
                    if (!value.Equals(base.SelectedText)) {
                        base.SelectedText = value;
                        RaisePropertyChanged(this.GetPropertyName(x => x.SelectedText));
                    }
                }
            }
        }

        public new int SelectionStart {
            get { return base.SelectionStart; }
            set {
                if (!value.Equals(base.SelectionStart)) {
                    base.SelectionStart = value;
                }
                // Raised on every set, even when the value already matched base.SelectionStart.
                RaisePropertyChanged(this.GetPropertyName(x => x.SelectionStart));
            }
        }
        #endregion

        #region Methods
        //------------------------------ Methods ------------------------------//
        // Using Xml Folding, this XmlFoldingStrategy class must use TextEditor -> Document Property, If changed Text Content, Need to get the Whole text from Document again
        readonly XmlFoldingStrategy m_FoldingStrategy = new XmlFoldingStrategy();
        /// <summary>
        /// Stays null until the first Text assignment made while XML highlighting is active.
        /// </summary>
        FoldingManager m_FoldingManager;

        public MvvmTextEditor() {
            // Forwards selection changes made in the TextArea, including by the user, to bound
            // listeners.
            base.TextArea.SelectionChanged += OnTextAreaSelectionChanged;
        }

        protected override void OnTextChanged(EventArgs pE) {
            // Raised before the base implementation runs, so PropertyChanged listeners are
            // notified ahead of anything the base override does.
            RaisePropertyChanged(this.GetPropertyName(x => x.Text));
            base.OnTextChanged(pE);
        }

        private void OnTextAreaSelectionChanged(object pSender, EventArgs pE) {
            RaisePropertyChanged(this.GetPropertyName(x => x.SelectedText));
            // A selection change can alter both the selected text and its start, so both names are
            // raised each time.
            RaisePropertyChanged(this.GetPropertyName(x => x.SelectionStart));
        }
        #endregion


        public void RaisePropertyChanged(string pRoperty) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(pRoperty));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
