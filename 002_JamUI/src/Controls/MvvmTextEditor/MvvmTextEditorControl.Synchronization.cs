using System.ComponentModel;
using System.Windows;

namespace Jam.UI.Controls.MvvmTextEditor
{
    /// <summary>
    /// Keeps the editor's text, selected text and selection start in step with the control's EditorText,
    /// SelectedText and SelectedTextStartIndex. The editor offers them as plain properties with change
    /// notification, which a binding cannot set, so they are copied here in both directions.
    /// </summary>
    public partial class MvvmTextEditorControl
    {
        #region Methods
        /// <summary>
        /// Hands a new EditorText, SelectedText or SelectedTextStartIndex to the editor.
        /// </summary>
        /// <param name="pEventArgs">The changed property with old and new value.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs pEventArgs)
        {
            base.OnPropertyChanged(pEventArgs);

            if (MvvmTextEditor == null)
            {
                return;
            }

            if (pEventArgs.Property == cEditorTextProperty)
            {
                string lText = (string)pEventArgs.NewValue ?? string.Empty;
                if (lText != MvvmTextEditor.Text)
                {
                    MvvmTextEditor.Text = lText;
                }
            }
            else if (pEventArgs.Property == cSelectedTextProperty)
            {
                // Setting the selected text replaces the selection, e.g. to insert text at the caret.
                MvvmTextEditor.SelectedText = (string)pEventArgs.NewValue;
            }
            else if (pEventArgs.Property == cSelectedTextStartIndexProperty)
            {
                MvvmTextEditor.SelectionStart = (int)pEventArgs.NewValue;
            }
        }

        /// <summary>
        /// Hands the editor's text, selected text and selection start to the control's properties. A change of
        /// the text by the user marks the text as modified.
        /// </summary>
        /// <param name="pSender">The editor.</param>
        /// <param name="pEventArgs">The name of the changed property.</param>
        private void MvvmTextEditorPropertyChanged(object pSender, PropertyChangedEventArgs pEventArgs)
        {
            switch (pEventArgs.PropertyName)
            {
                case "Text":
                    string lText = MvvmTextEditor.Text;
                    if (lText != (EditorText ?? string.Empty))
                    {
                        EditorText = lText;
                        IsModified = true;
                    }

                    break;

                case "SelectedText":
                    SelectedText = MvvmTextEditor.SelectedText;
                    break;

                case "SelectionStart":
                    SelectedTextStartIndex = MvvmTextEditor.SelectionStart;
                    break;
            }
        }
        #endregion
    }
}
