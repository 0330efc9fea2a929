using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using Jam.JamUtilsCore;

namespace Jam.ErrorReporting
{
    /// <summary>
    /// The report of an unhandled exception: what happened, and the state of program and machine at that time.
    /// The static part hooks the unhandled-exception events and shows the report window.
    /// </summary>
    public class ErrorReport
    {
        #region fields

        /// <summary>
        /// The product the reports are about.
        /// </summary>
        private static CoreInfo m_Core;

        /// <summary>
        /// Creates the window that shows a report (a System.Windows.Window).
        /// </summary>
        private static Func<object> m_CreateWindow;

        /// <summary>
        /// Where reports are sent by mail.
        /// </summary>
        private static string m_MailAddress;

        /// <summary>
        /// The dispatcher of the UI thread, which shows the window.
        /// </summary>
        private static Dispatcher m_Dispatcher;

        /// <summary>
        /// True while a report window is shown, so a failure inside it does not open another.
        /// </summary>
        private static bool m_IsShowing;

        #endregion

        #region properties

        /// <summary>
        /// Where reports are sent by mail, as given to <see cref="RegisterExceptionHandlers"/>.
        /// </summary>
        internal static string MailAddress
        {
            get { return m_MailAddress; }
        }

        /// <summary>
        /// The product name.
        /// </summary>
        public string Product { get; private set; }

        /// <summary>
        /// The version of the program.
        /// </summary>
        public string ApplicationVersion { get; private set; }

        /// <summary>
        /// The kind of product build.
        /// </summary>
        public ProductType ProductType { get; private set; }

        /// <summary>
        /// "32-bit" or "64-bit" process.
        /// </summary>
        public string Bitness { get; private set; }

        /// <summary>
        /// The version of the runtime.
        /// </summary>
        public string ClrVersion { get; private set; }

        /// <summary>
        /// The command line of the program.
        /// </summary>
        public string CommandLine { get; private set; }

        /// <summary>
        /// When the program was started.
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Physical memory used by the program (working set), in bytes.
        /// </summary>
        public long PhysicalMemory { get; private set; }

        /// <summary>
        /// Private memory of the program, in bytes.
        /// </summary>
        public long PrivateMemory { get; private set; }

        /// <summary>
        /// Virtual memory of the program, in bytes.
        /// </summary>
        public long VirtualMemory { get; private set; }

        /// <summary>
        /// The operating system.
        /// </summary>
        public string OperatingSystem { get; private set; }

        /// <summary>
        /// When the exception happened.
        /// </summary>
        public DateTime ExceptionTime { get; private set; }

        /// <summary>
        /// The object that reported the exception, as text.
        /// </summary>
        public string Sender { get; private set; }

        /// <summary>
        /// The exception.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Type and message of each inner exception, outermost first.
        /// </summary>
        public List<string> InnerExceptions { get; private set; }

        /// <summary>
        /// Name and version of each loaded assembly.
        /// </summary>
        public List<string> LoadedAssemblies { get; private set; }

        /// <summary>
        /// A picture of the screen at the time of the exception, or null.
        /// </summary>
        public Bitmap Screenshot { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Sets the product the reports are about and how the report window is created.
        /// </summary>
        /// <param name="pCore">The product identity.</param>
        /// <param name="pCreateWindow">Creates the report window; its DataContext is set to an <see cref="ErrorReportViewModel"/>.</param>
        public static void InitErrorReporting(CoreInfo pCore, Func<System.Windows.Window> pCreateWindow)
        {
            m_Core = pCore;
            m_CreateWindow = pCreateWindow;
        }

        /// <summary>
        /// Hooks the unhandled exceptions of the application domain, of the calling (UI) thread's dispatcher
        /// and of unobserved tasks; each one shows a report that can be mailed to the given address.
        /// </summary>
        /// <param name="pMailAddress">Where reports are sent.</param>
        public static void RegisterExceptionHandlers(string pMailAddress)
        {
            m_MailAddress = pMailAddress;
            m_Dispatcher = Dispatcher.CurrentDispatcher;

            AppDomain.CurrentDomain.UnhandledException += (pSender, pArgs) => ShowReport(pSender, pArgs.ExceptionObject as Exception);
            m_Dispatcher.UnhandledException += (pSender, pArgs) =>
                                               {
                                                   ShowReport(pSender, pArgs.Exception);
                                                   pArgs.Handled = true;
                                               };
            TaskScheduler.UnobservedTaskException += (pSender, pArgs) =>
                                                     {
                                                         pArgs.SetObserved();
                                                         ShowReport(pSender, pArgs.Exception);
                                                     };
        }

        /// <summary>
        /// Builds the report of an exception.
        /// </summary>
        /// <param name="pSender">The object that reported the exception.</param>
        /// <param name="pException">The exception.</param>
        /// <returns>The report.</returns>
        public static ErrorReport CreateReport(object pSender, Exception pException)
        {
            CoreInfo lCore = m_Core ?? global::JamUtilsCore.CoreObject;
            ErrorReport lReport = new ErrorReport();

            lReport.Product = lCore.Product;
            lReport.ApplicationVersion = lCore.Version != null ? lCore.Version.ToString() : String.Empty;
            lReport.ProductType = lCore.ProductType;
            lReport.Bitness = Environment.Is64BitProcess ? "64-bit" : "32-bit";
            lReport.ClrVersion = Environment.Version.ToString();
            lReport.CommandLine = Environment.CommandLine;
            lReport.OperatingSystem = Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)");
            lReport.ExceptionTime = DateTime.Now;
            lReport.Sender = pSender != null ? pSender.ToString() : String.Empty;
            lReport.Exception = pException;

            using (Process lProcess = Process.GetCurrentProcess())
            {
                lReport.StartTime = lProcess.StartTime;
                lReport.PhysicalMemory = lProcess.WorkingSet64;
                lReport.PrivateMemory = lProcess.PrivateMemorySize64;
                lReport.VirtualMemory = lProcess.VirtualMemorySize64;
            }

            lReport.InnerExceptions = new List<string>();
            for (Exception lInner = pException != null ? pException.InnerException : null; lInner != null; lInner = lInner.InnerException)
                lReport.InnerExceptions.Add(lInner.GetType().FullName + ": " + lInner.Message);

            lReport.LoadedAssemblies = AppDomain.CurrentDomain.GetAssemblies()
                                                .Select(a => a.GetName())
                                                .Select(n => n.Name + " " + n.Version)
                                                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                                                .ToList();

            return lReport;
        }

        /// <summary>
        /// Takes a picture of the whole screen; null where that is not possible.
        /// </summary>
        /// <returns>The picture or null.</returns>
        internal static Bitmap TakeScreenshot()
        {
            try
            {
                Rectangle lBounds = System.Windows.Forms.SystemInformation.VirtualScreen;
                Bitmap lBitmap = new Bitmap(lBounds.Width, lBounds.Height);

                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                {
                    lGraphics.CopyFromScreen(lBounds.Location, Point.Empty, lBounds.Size);
                }

                return lBitmap;
            }
            catch (Exception lException) when (lException is ArgumentException || lException is ExternalException || lException is System.ComponentModel.Win32Exception || lException is TypeInitializationException || lException is NotImplementedException)
            {
                return null;
            }
        }

        /// <summary>
        /// The report as text: product, program, machine, exception, inner exceptions and loaded assemblies.
        /// </summary>
        /// <returns>The text.</returns>
        public override string ToString()
        {
            StringBuilder lText = new StringBuilder();

            lText.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0} {1} ({2}, {3})", Product, ApplicationVersion, ProductType, Bitness));
            lText.AppendLine("CLR: " + ClrVersion);
            lText.AppendLine("Command line: " + CommandLine);
            lText.AppendLine("Start time: " + StartTime.ToString("u", CultureInfo.InvariantCulture));
            lText.AppendLine(String.Format(CultureInfo.InvariantCulture, "Memory: physical {0:N0}, private {1:N0}, virtual {2:N0} bytes", PhysicalMemory, PrivateMemory, VirtualMemory));
            lText.AppendLine("OS: " + OperatingSystem);
            lText.AppendLine("Exception time: " + ExceptionTime.ToString("u", CultureInfo.InvariantCulture));
            lText.AppendLine("Sender: " + Sender);
            lText.AppendLine();
            lText.AppendLine(Exception != null ? Exception.ToString() : String.Empty);

            if (InnerExceptions.Count > 0)
            {
                lText.AppendLine();
                lText.AppendLine("Inner exceptions:");
                InnerExceptions.ForEach(e => lText.AppendLine(e));
            }

            lText.AppendLine();
            lText.AppendLine("Loaded assemblies:");
            LoadedAssemblies.ForEach(a => lText.AppendLine(a));

            return lText.ToString();
        }

        /// <summary>
        /// Builds the report of an exception and shows it in the report window on the UI thread.
        /// </summary>
        private static void ShowReport(object pSender, Exception pException)
        {
            if (m_CreateWindow == null || m_Dispatcher == null || m_IsShowing)
                return;

            ErrorReport lReport = CreateReport(pSender, pException);
            lReport.Screenshot = TakeScreenshot();

            Action lShow = () => ReportWindow.Show(m_CreateWindow, lReport);

            m_IsShowing = true;
            try
            {
                if (m_Dispatcher.CheckAccess())
                    lShow();
                else
                    m_Dispatcher.Invoke(lShow);
            }
            finally
            {
                m_IsShowing = false;
            }
        }

        #endregion
    }
}
