using System;
using System.Windows;

namespace Jam.ErrorReporting
{
    /// <summary>
    /// Shows the report window. Kept apart because it uses WPF (PresentationFramework).
    /// </summary>
    internal static class ReportWindow
    {
        /// <summary>
        /// Creates the report window, gives it the report's view model and shows it modally.
        /// </summary>
        /// <param name="pCreateWindow">Creates the window.</param>
        /// <param name="pReport">The report.</param>
        internal static void Show(Func<object> pCreateWindow, ErrorReport pReport)
        {
            Window lWindow = (Window)pCreateWindow();

            lWindow.DataContext = new ErrorReportViewModel(pReport);
            lWindow.ShowDialog();
        }
    }
}
