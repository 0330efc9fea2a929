using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Interop;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.GUI.MainWindow;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.Core.Helper
{
    /// <summary>
    /// Owns the tray icon with its menu, hooks the main window's message loop (hotkey, command
    /// line sent by a second instance) and brings the program's window to the front.
    /// </summary>
    public class WindowHelper : IDisposable
    {
        #region Native

        private const int WM_HOTKEY = 0x0312;
        private const int WM_COPYDATA = 0x004A;
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Marks a WM_COPYDATA message as a command line of a second instance.
        /// </summary>
        private static readonly IntPtr cCmdLineDataId = new IntPtr(0x53434D31);

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        private delegate bool EnumWindowsProc(IntPtr pWindow, IntPtr pParameter);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc pCallback, IntPtr pParameter);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr pWindow, out uint pProcessId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr pWindow, int pMessage, IntPtr pWParam, ref COPYDATASTRUCT pLParam);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr pWindow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr pWindow);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr pWindow, int pCommand);

        #endregion

        #region Fields

        private static WindowHelper m_Instance;

        private NotifyIcon m_TrayIcon;
        private Icon m_ReadyIcon;
        private Icon m_OffIcon;
        private ToolStripMenuItem m_ShowGuiItem;
        private ToolStripMenuItem m_HideGuiItem;
        private ToolStripMenuItem m_StartItem;
        private ToolStripMenuItem m_StopItem;

        private IntPtr m_Handle;
        private HwndSource m_HwndSource;

        /// <summary>
        /// The window of the running instance that took the command line of this (second) instance.
        /// </summary>
        private IntPtr m_RunningInstanceWindow;

        #endregion

        #region Construction

        private WindowHelper()
        {
        }

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static WindowHelper Instance
        {
            get { return m_Instance ?? (m_Instance = new WindowHelper()); }
        }

        #endregion

        #region Enums

        /// <summary>
        /// The states the tray icon shows.
        /// </summary>
        public enum TrayIconStatus
        {
            /// <summary>
            /// Calls are monitored.
            /// </summary>
            Ready,

            /// <summary>
            /// Calls are not monitored.
            /// </summary>
            Off
        }

        #endregion

        #region Events

        /// <summary>
        /// Fired when the registered hotkey is pressed.
        /// </summary>
        public event Action<HotkeyPressedEventArgs> HotkeyPressed;

        /// <summary>
        /// Fired when a second instance sent its command line (the number to dial).
        /// </summary>
        public event Action<string> CmdLineCallMsgSent;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the handle of the main window, which receives the hotkey and command line messages.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                if (m_Handle == IntPtr.Zero && System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
                {
                    m_Handle = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                }
                return m_Handle;
            }
        }

        #endregion

        #region Tray icon

        /// <summary>
        /// Shows the tray icon with its menu (show/hide window, start/stop monitoring, settings,
        /// about, exit), in the Off state.
        /// </summary>
        public void InitTrayIcon()
        {
            if (m_TrayIcon != null)
            {
                return;
            }

            m_ReadyIcon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location);
            using (Bitmap bitmap = m_ReadyIcon.ToBitmap())
            using (var disabled = new Bitmap(ToolStripRenderer.CreateDisabledImage(bitmap)))
            {
                m_OffIcon = Icon.FromHandle(disabled.GetHicon());
            }

            m_ShowGuiItem = new ToolStripMenuItem(Resources.TrayMenu_ShowGui, null, (pSender, pE) => SetMainWindowVisible(true));
            m_HideGuiItem = new ToolStripMenuItem(Resources.TrayMenu_HideGui, null, (pSender, pE) => SetMainWindowVisible(false));
            m_StartItem = new ToolStripMenuItem(Resources.TrayMenu_Start, null, (pSender, pE) => CallMonitorManager.Instance.StartMonitoringCommand.Execute(true));
            m_StopItem = new ToolStripMenuItem(Resources.TrayMenu_Stop, null, (pSender, pE) => CallMonitorManager.Instance.StopMonitoringCommand.Execute(true));
            var settingsItem = new ToolStripMenuItem(Resources.TrayMenu_Settings, null, (pSender, pE) => MainViewModel.ShowSettingsDialogCommand.Execute(null));
            var aboutItem = new ToolStripMenuItem(Resources.TrayMenu_About, null, (pSender, pE) => MainViewModel.RibbonBarViewModel.OpenAboutCommand.Execute(null));
            var exitItem = new ToolStripMenuItem(Resources.TrayMenu_Exit, null, (pSender, pE) => MainViewModel.ExitCommand.Execute(null));

            var menu = new ContextMenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { m_ShowGuiItem, m_HideGuiItem, new ToolStripSeparator(), m_StartItem, m_StopItem, new ToolStripSeparator(), settingsItem, aboutItem, new ToolStripSeparator(), exitItem });
            menu.Opening += OnTrayMenuOpening;

            m_TrayIcon = new NotifyIcon { ContextMenuStrip = menu, Visible = true };
            m_TrayIcon.DoubleClick += (pSender, pE) => SetMainWindowVisible(true);
            SetTrayIconStatus(TrayIconStatus.Off);
        }

        /// <summary>
        /// Shows the monitoring state in the tray icon and its tooltip.
        /// </summary>
        /// <param name="pStatus">The state to show.</param>
        public void SetTrayIconStatus(TrayIconStatus pStatus)
        {
            if (m_TrayIcon == null)
            {
                return;
            }

            if (pStatus == TrayIconStatus.Ready)
            {
                m_TrayIcon.Icon = m_ReadyIcon;
                m_TrayIcon.Text = Resources.SmartCallMonitor + " - " + Resources.StatusBar_CallsMonitoring;
            }
            else
            {
                m_TrayIcon.Icon = m_OffIcon;
                m_TrayIcon.Text = Resources.SmartCallMonitor + " - " + Resources.StatusBar_CallsNotMonitoring;
            }
        }

        /// <summary>
        /// Offers only the entries that apply now.
        /// </summary>
        private void OnTrayMenuOpening(object pSender, System.ComponentModel.CancelEventArgs pE)
        {
            bool visible = MainViewModel.MainWindowVisible;
            m_ShowGuiItem.Visible = !visible;
            m_HideGuiItem.Visible = visible;
            m_StartItem.Enabled = CallMonitorManager.Instance.StartMonitoringCommand.CanExecute(true);
            m_StopItem.Enabled = CallMonitorManager.Instance.StopMonitoringCommand.CanExecute(true);
        }

        /// <summary>
        /// Gets the view model of the main window from the application resources.
        /// </summary>
        private static MainWindowViewModel MainViewModel
        {
            get { return (MainWindowViewModel)System.Windows.Application.Current.FindResource("MainWindowViewModel"); }
        }

        /// <summary>
        /// Shows or hides the main window.
        /// </summary>
        private void SetMainWindowVisible(bool pVisible)
        {
            MainViewModel.MainWindowVisible = pVisible;
            if (pVisible)
            {
                SetForeground();
            }
        }

        #endregion

        #region Window messages

        /// <summary>
        /// Hooks the message loop of the loaded main window.
        /// </summary>
        public void SetWindowMsgHook()
        {
            if (m_HwndSource != null || Handle == IntPtr.Zero)
            {
                return;
            }

            m_HwndSource = HwndSource.FromHwnd(Handle);
            m_HwndSource.AddHook(WndProc);
        }

        /// <summary>
        /// Turns WM_HOTKEY into <see cref="HotkeyPressed"/> and a command line sent by a second
        /// instance into <see cref="CmdLineCallMsgSent"/>.
        /// </summary>
        private IntPtr WndProc(IntPtr pWindow, int pMessage, IntPtr pWParam, IntPtr pLParam, ref bool pHandled)
        {
            if (pMessage == WM_HOTKEY)
            {
                if (HotkeyPressed != null && HotkeyManager.Instance.HotkeyEnabled)
                {
                    HotkeyPressed(new HotkeyPressedEventArgs(HotkeyManager.Instance.RegisteredHotkey));
                }
                pHandled = true;
            }
            else if (pMessage == WM_COPYDATA)
            {
                var data = (COPYDATASTRUCT)Marshal.PtrToStructure(pLParam, typeof(COPYDATASTRUCT));
                if (data.dwData == cCmdLineDataId)
                {
                    string args = data.cbData > 0 ? Marshal.PtrToStringUni(data.lpData, data.cbData / 2) : string.Empty;
                    args = args.Trim();
                    if (args.Length > 0 && CmdLineCallMsgSent != null)
                    {
                        CmdLineCallMsgSent(args);
                    }
                    pHandled = true;
                    return new IntPtr(1);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Hands the command line of this (second) instance to the running instance.
        /// </summary>
        /// <param name="pArgs">The arguments, joined with spaces.</param>
        public void SendCmdLineArgs(string pArgs)
        {
            var processIds = new HashSet<uint>();
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id)
                {
                    processIds.Add((uint)process.Id);
                }
            }

            string text = pArgs ?? string.Empty;
            IntPtr buffer = Marshal.StringToHGlobalUni(text);
            try
            {
                var data = new COPYDATASTRUCT { dwData = cCmdLineDataId, cbData = text.Length * 2, lpData = buffer };
                // The running instance's main window is the one that answers the message.
                EnumWindows((pWindow, pParameter) =>
                {
                    uint processId;
                    GetWindowThreadProcessId(pWindow, out processId);
                    if (processIds.Contains(processId) && SendMessage(pWindow, WM_COPYDATA, IntPtr.Zero, ref data) != IntPtr.Zero)
                    {
                        m_RunningInstanceWindow = pWindow;
                        return false;
                    }
                    return true;
                }, IntPtr.Zero);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Brings the program's main window to the front; in a second instance, the window of the
        /// running instance.
        /// </summary>
        public void SetForeground()
        {
            IntPtr window = m_RunningInstanceWindow != IntPtr.Zero ? m_RunningInstanceWindow : Handle;
            if (window == IntPtr.Zero)
            {
                return;
            }

            if (IsIconic(window))
            {
                ShowWindow(window, SW_RESTORE);
            }
            SetForegroundWindow(window);
        }

        #endregion

        #region Close

        /// <summary>
        /// Removes the tray icon.
        /// </summary>
        public void Dispose()
        {
            if (m_TrayIcon != null)
            {
                m_TrayIcon.Visible = false;
                m_TrayIcon.ContextMenuStrip.Dispose();
                m_TrayIcon.Dispose();
                m_TrayIcon = null;
            }
        }

        /// <summary>
        /// Unhooks the main window's message loop.
        /// </summary>
        public void Close()
        {
            if (m_HwndSource != null)
            {
                m_HwndSource.RemoveHook(WndProc);
                m_HwndSource = null;
            }
            m_Handle = IntPtr.Zero;
        }

        #endregion
    }
}
