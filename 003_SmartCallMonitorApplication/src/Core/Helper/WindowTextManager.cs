using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SmartCallMonitorApplication.CallMonitorControl.Helper;

namespace SmartCallMonitorApplication.Core.Helper
{
    /// <summary>
    /// Copies the selected text of the foreground window through the clipboard, for the dial
    /// hotkey. It must run on an STA thread.
    /// </summary>
    public static class WindowTextManager
    {
        #region Native

        private const byte VK_CONTROL = 0x11;
        private const byte VK_SHIFT = 0x10;
        private const byte VK_MENU = 0x12;
        private const byte VK_LWIN = 0x5B;
        private const byte VK_RWIN = 0x5C;
        private const byte VK_C = 0x43;
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte pVirtualKey, byte pScanCode, uint pFlags, UIntPtr pExtraInfo);

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int pVirtualKey);

        #endregion

        #region Fields

        /// <summary>
        /// How long to wait for the hotkey's keys to be released and for the copied text.
        /// </summary>
        private const int cWaitMilliseconds = 1000;

        private const int cPollMilliseconds = 20;

        #endregion

        #region Events and properties

        /// <summary>
        /// Fired when the selected text has been copied into <see cref="CopiedText"/>.
        /// </summary>
        public static event Action TextCopied;

        /// <summary>
        /// Gets the text copied last.
        /// </summary>
        public static string CopiedText { get; private set; }

        /// <summary>
        /// Gets whether text is being copied (the clipboard is in use).
        /// </summary>
        public static bool IsBusy { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sends Ctrl+C to the foreground window, stores the copied text in <see cref="CopiedText"/>
        /// and raises <see cref="TextCopied"/>.
        /// </summary>
        /// <param name="pArgs">Not used.</param>
        public static void CopyTextFromWindow(EventArgs pArgs)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {
                // The keys of the hotkey are still down when it fires; Ctrl+C must not be mixed
                // with them.
                WaitForModifierKeysUp();

                Clipboard.Clear();
                keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                keybd_event(VK_C, 0, 0, UIntPtr.Zero);
                keybd_event(VK_C, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                string text = string.Empty;
                for (int waited = 0; waited < cWaitMilliseconds; waited += cPollMilliseconds)
                {
                    Thread.Sleep(cPollMilliseconds);
                    if (Clipboard.ContainsText())
                    {
                        text = Clipboard.GetText();
                        break;
                    }
                }
                CopiedText = text.Trim();
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
                CopiedText = string.Empty;
            }
            finally
            {
                IsBusy = false;
            }

            if (TextCopied != null)
            {
                TextCopied();
            }
        }

        /// <summary>
        /// Waits until Shift, Ctrl, Alt and the Windows keys are released, at most one second.
        /// </summary>
        private static void WaitForModifierKeysUp()
        {
            for (int waited = 0; waited < cWaitMilliseconds; waited += cPollMilliseconds)
            {
                if (!IsKeyDown(VK_SHIFT) && !IsKeyDown(VK_CONTROL) && !IsKeyDown(VK_MENU) && !IsKeyDown(VK_LWIN) && !IsKeyDown(VK_RWIN))
                {
                    return;
                }
                Thread.Sleep(cPollMilliseconds);
            }
        }

        /// <summary>
        /// Tells whether a key is down now.
        /// </summary>
        private static bool IsKeyDown(byte pVirtualKey)
        {
            return (GetAsyncKeyState(pVirtualKey) & 0x8000) != 0;
        }

        #endregion
    }
}
