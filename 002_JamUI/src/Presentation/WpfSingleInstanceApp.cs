using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace Jam.UI.Presentation
{
	/// <summary>
	/// WPF implementation of a single instance, using a named <see cref="Mutex"/>.
	/// If this is the first instance of the executable, this runs as usual. Otherwise, it just activates the running process and quits immediately.
	/// Make sure that the application is as default WPF <b>not</b> in <b>Single instance mode</b> in the application properties - this would make no sense and lead to bugs.
	/// </summary>
	public class WpfSingleInstanceApp : Application
	{
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, Int32 cmdShow);

		[DllImport("User32.dll")]
		private static extern bool SetForegroundWindow(IntPtr handle);

		[DllImport("User32.dll")]
		private static extern bool IsIconic(IntPtr handle);

		private const Int32 SW_RESTORE = 9;

		/// <summary>
		/// Created with initial ownership while the type is initialized; m_AppExclusive is true
		/// only for the first process, and the "Local\\" prefix limits the name to the current
		/// session.
		/// </summary>
		private static readonly Mutex m_SingleInstanceMutex = new Mutex(true, "Local\\" + Path.GetFileName(Assembly.GetEntryAssembly().FullName), out m_AppExclusive);
		private static bool m_AppExclusive;

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// A later instance looks for a process with the same name that already has a main
			// window; processes without one are skipped.
			if (!m_AppExclusive)
			{
				var processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
				foreach (Process process in processes.Where((Process p) =>
				{
					return p.MainWindowHandle != IntPtr.Zero;
				}))
				{
					IntPtr windowHandle = process.MainWindowHandle;

					// A minimized window must be restored first, or bringing it forward would
					// leave it as a taskbar button.
					if (IsIconic(windowHandle))
					{
						ShowWindow(windowHandle, SW_RESTORE);
					}

					SetForegroundWindow(windowHandle);
					// Exits after the first window found.
					Environment.Exit(0);
					break;
				}

				// No running instance has a main window yet; this instance still quits.
				Environment.Exit(0);
			}
		}
	}
}
