using System;
using System.Runtime.InteropServices;

namespace Jam.Win32Wrapper
{
    /// <summary>
    /// Calls into the Windows API.
    /// </summary>
    public static class Win32Api
    {
        /// <summary>
        /// Registers a system-wide hot key for a window.
        /// </summary>
        /// <param name="pWindowHandle">The window that receives WM_HOTKEY.</param>
        /// <param name="pId">The id of the hot key.</param>
        /// <param name="pModifiers">The modifier keys (MOD_ALT, MOD_CONTROL, ...).</param>
        /// <param name="pVirtualKey">The virtual key code.</param>
        /// <returns>True when registered; false on failure or where the Windows API is missing.</returns>
        public static bool RegisterHotKey(IntPtr pWindowHandle, int pId, uint pModifiers, uint pVirtualKey)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            return NativeMethods.RegisterHotKey(pWindowHandle, pId, pModifiers, pVirtualKey);
        }

        /// <summary>
        /// Removes a hot key registered with <see cref="RegisterHotKey"/>.
        /// </summary>
        /// <param name="pWindowHandle">The window the hot key was registered for.</param>
        /// <param name="pId">The id of the hot key.</param>
        /// <returns>True when removed; false on failure or where the Windows API is missing.</returns>
        public static bool UnregisterHotKey(IntPtr pWindowHandle, int pId)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            return NativeMethods.UnregisterHotKey(pWindowHandle, pId);
        }

        /// <summary>
        /// The user32 functions.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// user32 RegisterHotKey.
            /// </summary>
            [DllImport("user32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

            /// <summary>
            /// user32 UnregisterHotKey.
            /// </summary>
            [DllImport("user32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool UnregisterHotKey(IntPtr hWnd, int id);
        }
    }
}
