using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit;

namespace Jam.UI.Controls.MvvmTextEditor.FindAndReplaceWindow
{
    /// <summary>
    /// A find and replace dialog over a text editor. One dialog is shown at a time; it stays open beside the
    /// editor (modeless) and is reused until it is closed.
    /// </summary>
    public partial class FindReplaceDialog : Window
    {
        #region Fields
        /// <summary>
        /// The dialog that is open, or null.
        /// </summary>
        private static FindReplaceDialog m_OpenDialog;

        /// <summary>
        /// The editor the dialog searches in.
        /// </summary>
        private TextEditor m_Editor;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the dialog; <see cref="Show(TextEditor, bool, bool)"/> shows it.
        /// </summary>
        private FindReplaceDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the dialog over the editor, or brings the open one to the front and points it at the editor.
        /// The selected text of the editor, when it is on one line, becomes the text to find.
        /// </summary>
        /// <param name="pEditor">The editor to search in; null does nothing.</param>
        /// <param name="pShowReplace">True opens the Replace tab, false the Find tab.</param>
        /// <param name="pHideReplaceTab">True hides the Replace tab, so only finding is offered.</param>
        public static void Show(TextEditor pEditor, bool pShowReplace, bool pHideReplaceTab)
        {
            if (pEditor == null)
            {
                return;
            }

            if (m_OpenDialog == null)
            {
                m_OpenDialog = new FindReplaceDialog();
                m_OpenDialog.Closed += (pSender, pEventArgs) => m_OpenDialog = null;
            }

            FindReplaceDialog lDialog = m_OpenDialog;
            lDialog.m_Editor = pEditor;
            if (lDialog.Owner == null)
            {
                lDialog.Owner = Window.GetWindow(pEditor);
            }

            lDialog.ReplaceTab.Visibility = pHideReplaceTab ? Visibility.Collapsed : Visibility.Visible;
            lDialog.Tabs.SelectedItem = (pShowReplace && !pHideReplaceTab) ? lDialog.ReplaceTab : lDialog.FindTab;

            string lSelectedText = pEditor.SelectedText;
            if (!string.IsNullOrEmpty(lSelectedText) && lSelectedText.IndexOf('\n') < 0)
            {
                lDialog.FindText.Text = lSelectedText;
            }

            lDialog.Show();
            lDialog.Activate();

            TextBox lTextBox = lDialog.Tabs.SelectedItem == lDialog.ReplaceTab ? lDialog.ReplaceFindText : lDialog.FindText;
            lTextBox.Focus();
            lTextBox.SelectAll();
        }

        /// <summary>
        /// Builds the search from the text to find and the options.
        /// </summary>
        /// <param name="pLeftToRight">True searches forward whatever "Search up" says.</param>
        /// <returns>The regular expression, or null when there is nothing to find.</returns>
        private Regex BuildRegex(bool pLeftToRight)
        {
            string lPattern = FindText.Text;
            if (string.IsNullOrEmpty(lPattern))
            {
                return null;
            }

            if (RegularExpression.IsChecked != true)
            {
                lPattern = Regex.Escape(lPattern);
                if (Wildcards.IsChecked == true)
                {
                    // * stands for any text, ? for one character.
                    lPattern = lPattern.Replace("\\*", ".*").Replace("\\?", ".");
                }
            }

            if (MatchWholeWord.IsChecked == true)
            {
                lPattern = "\\b" + lPattern + "\\b";
            }

            RegexOptions lOptions = RegexOptions.None;
            if (MatchCase.IsChecked != true)
            {
                lOptions |= RegexOptions.IgnoreCase;
            }

            if (!pLeftToRight && SearchUp.IsChecked == true)
            {
                lOptions |= RegexOptions.RightToLeft;
            }

            try
            {
                return new Regex(lPattern, lOptions);
            }
            catch (ArgumentException lException)
            {
                MessageBox.Show(this, lException.Message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
        }

        /// <summary>
        /// The text that replaces one match: with regular expressions the replace text may name groups ($1).
        /// </summary>
        /// <param name="pMatch">The match.</param>
        /// <returns>The replacement.</returns>
        private string GetReplacement(Match pMatch)
        {
            return RegularExpression.IsChecked == true ? pMatch.Result(ReplaceText.Text) : ReplaceText.Text;
        }

        /// <summary>
        /// Selects the next match after the selection (before it when searching up), starting again at the other
        /// end of the text when there is none.
        /// </summary>
        /// <returns>True when a match was found and selected.</returns>
        private bool FindNext()
        {
            Regex lRegex = BuildRegex(false);
            if (lRegex == null)
            {
                return false;
            }

            string lText = m_Editor.Text ?? string.Empty;
            int lSelectionStart = m_Editor.SelectionStart;
            int lSelectionLength = (m_Editor.SelectedText ?? string.Empty).Length;
            bool lSearchUp = (lRegex.Options & RegexOptions.RightToLeft) != 0;

            Match lMatch = lSearchUp ? lRegex.Match(lText, lSelectionStart) : lRegex.Match(lText, lSelectionStart + lSelectionLength);
            if (!lMatch.Success)
            {
                lMatch = lSearchUp ? lRegex.Match(lText, lText.Length) : lRegex.Match(lText, 0);
            }

            if (!lMatch.Success)
            {
                return false;
            }

            m_Editor.Select(lMatch.Index, lMatch.Length);
            int lLineStart = lText.LastIndexOf('\n', Math.Max(lMatch.Index - 1, 0)) + 1;
            int lLine = 1;
            for (int i = 0; i < lLineStart; i++)
            {
                if (lText[i] == '\n')
                {
                    lLine++;
                }
            }

            m_Editor.ScrollTo(lLine, lMatch.Index - lLineStart + 1);
            return true;
        }

        /// <summary>
        /// Finds the next match.
        /// </summary>
        /// <param name="pSender">A Find Next button.</param>
        /// <param name="pEventArgs">Not used.</param>
        private void FindNextClick(object pSender, RoutedEventArgs pEventArgs)
        {
            if (!FindNext())
            {
                System.Media.SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Replaces the selection when it is a match, then finds the next match.
        /// </summary>
        /// <param name="pSender">The Replace button.</param>
        /// <param name="pEventArgs">Not used.</param>
        private void ReplaceClick(object pSender, RoutedEventArgs pEventArgs)
        {
            Regex lRegex = BuildRegex(true);
            if (lRegex == null)
            {
                return;
            }

            string lSelectedText = m_Editor.SelectedText ?? string.Empty;
            Match lMatch = lRegex.Match(lSelectedText);
            if (lMatch.Success && lMatch.Index == 0 && lMatch.Length == lSelectedText.Length)
            {
                m_Editor.SelectedText = GetReplacement(lMatch);
            }

            if (!FindNext())
            {
                System.Media.SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Replaces every match of the text, after asking.
        /// </summary>
        /// <param name="pSender">The Replace All button.</param>
        /// <param name="pEventArgs">Not used.</param>
        private void ReplaceAllClick(object pSender, RoutedEventArgs pEventArgs)
        {
            Regex lRegex = BuildRegex(true);
            if (lRegex == null)
            {
                return;
            }

            if (MessageBox.Show(this, Jam.UI.Properties.Resources.FindReplaceDialog_ReplaceAllQuestion, Jam.UI.Properties.Resources.FindReplaceDialog_Replace_All,
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            m_Editor.Text = lRegex.Replace(m_Editor.Text ?? string.Empty, GetReplacement);
        }
        #endregion
    }
}
