using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Input;
using Jam.IO;
using Jam.Observables;

namespace Jam.ErrorReporting
{
    /// <summary>
    /// View model of the error report window: the report, the user's description, and sending the
    /// report by mail to the address given to <see cref="ErrorReport.RegisterExceptionHandlers"/>.
    /// </summary>
    public class ErrorReportViewModel : ObservableObject
    {
        #region fields

        /// <summary>
        /// The report.
        /// </summary>
        private readonly ErrorReport m_Report;

        /// <summary>
        /// What the user did before the error.
        /// </summary>
        private string m_ReproText;

        /// <summary>
        /// The sender's mail address.
        /// </summary>
        private string m_MailAddress;

        /// <summary>
        /// Whether the screenshot goes with the report.
        /// </summary>
        private bool m_AppendScreenshot = true;

        #endregion

        #region constructor

        /// <summary>
        /// Creates the view model of a report.
        /// </summary>
        /// <param name="pReport">The report.</param>
        public ErrorReportViewModel(ErrorReport pReport)
        {
            m_Report = pReport;

            SendCommand = new RelayCommand(Send);
            CopyToClipboardCommand = new RelayCommand(CopyToClipboard);
            TakeScreenshotCommand = new RelayCommand(TakeScreenshot);
        }

        #endregion

        #region properties

        /// <summary>
        /// The report with all details.
        /// </summary>
        public ErrorReport ExceptionDetail
        {
            get { return m_Report; }
        }

        /// <summary>
        /// The whole report as text.
        /// </summary>
        public string ReportText
        {
            get { return m_Report.ToString(); }
        }

        /// <summary>
        /// What the user did before the error.
        /// </summary>
        public string ReproText
        {
            get { return m_ReproText; }
            set
            {
                m_ReproText = value;
                OnPropertyChanged(() => ReproText);
            }
        }

        /// <summary>
        /// The sender's mail address, for an answer.
        /// </summary>
        public string MailAddress
        {
            get { return m_MailAddress; }
            set
            {
                m_MailAddress = value;
                OnPropertyChanged(() => MailAddress);
            }
        }

        /// <summary>
        /// Whether the screenshot goes with the report.
        /// </summary>
        public bool AppendScreenshot
        {
            get { return m_AppendScreenshot; }
            set
            {
                m_AppendScreenshot = value;
                OnPropertyChanged(() => AppendScreenshot);
            }
        }

        /// <summary>
        /// Opens a new mail with the report to the report address in the mail program.
        /// </summary>
        public ICommand SendCommand { get; private set; }

        /// <summary>
        /// Copies the report text to the clipboard.
        /// </summary>
        public ICommand CopyToClipboardCommand { get; private set; }

        /// <summary>
        /// Takes a new screenshot.
        /// </summary>
        public ICommand TakeScreenshotCommand { get; private set; }

        #endregion

        #region methods

        /// <summary>
        /// The text that is sent: the user's description, address and the report.
        /// </summary>
        /// <returns>The text.</returns>
        private string BuildMessage()
        {
            return "Description: " + (ReproText ?? String.Empty) + Environment.NewLine
                   + "Contact: " + (MailAddress ?? String.Empty) + Environment.NewLine + Environment.NewLine
                   + ReportText;
        }

        /// <summary>
        /// Opens a new mail with the report in the mail program. The screenshot, when wanted, is saved
        /// to a temporary file whose path the mail names, for attaching.
        /// </summary>
        private void Send()
        {
            string lBody = BuildMessage();

            if (AppendScreenshot && m_Report.Screenshot != null)
            {
                string lFile = Path.Combine(Path.GetTempPath(), (m_Report.Product ?? "ErrorReport") + "-Screenshot.png");

                m_Report.Screenshot.Save(lFile, ImageFormat.Png);
                lBody = "Screenshot: " + lFile + Environment.NewLine + lBody;
            }

            string lUrl = "mailto:" + ErrorReport.MailAddress
                          + "?subject=" + Uri.EscapeDataString("Error report " + m_Report.Product + " " + m_Report.ApplicationVersion)
                          + "&body=" + Uri.EscapeDataString(lBody);

            Files.Exec("open", lUrl, true);
        }

        /// <summary>
        /// Copies the report text to the clipboard.
        /// </summary>
        private void CopyToClipboard()
        {
            System.Windows.Forms.Clipboard.SetText(BuildMessage());
        }

        /// <summary>
        /// Takes a new screenshot.
        /// </summary>
        private void TakeScreenshot()
        {
            m_Report.Screenshot = ErrorReport.TakeScreenshot();
            OnPropertyChanged(() => ExceptionDetail);
        }

        #endregion

        #region nested types

        /// <summary>
        /// A command that runs an action.
        /// </summary>
        private sealed class RelayCommand : ICommand
        {
            /// <summary>
            /// The action.
            /// </summary>
            private readonly Action m_Action;

            /// <summary>
            /// Creates the command.
            /// </summary>
            /// <param name="pAction">The action.</param>
            public RelayCommand(Action pAction)
            {
                m_Action = pAction;
            }

            /// <summary>
            /// Never raised: the command can always run.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            /// <summary>
            /// The command can always run.
            /// </summary>
            /// <param name="pParameter">Not used.</param>
            /// <returns>True.</returns>
            public bool CanExecute(object pParameter)
            {
                return true;
            }

            /// <summary>
            /// Runs the action.
            /// </summary>
            /// <param name="pParameter">Not used.</param>
            public void Execute(object pParameter)
            {
                m_Action();
            }
        }

        #endregion
    }
}
