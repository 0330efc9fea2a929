/*
 * Saves and restores a window's position, size and maximized state in user settings, for both WPF
 * windows and Windows Forms forms. Each concrete class is a singleton whose static Load methods
 * read a WindowLocation into the shared protected WindowLocation property. If loading failed, that
 * property falls back to the window's current bounds. It is then clamped by SizeToFit followed by
 * MoveIntoView and copied onto the window. Save methods build a WindowLocation from the window and
 * write it either under the type's name or under a window id plus "Location", creating that
 * setting first if needed, then persist all user settings.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Forms;
using Jam.Reflection;

namespace Jam.UI.Preferences
{
    /// <summary>
    /// Holds information about a window in x,y dimensions
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class WindowLocation
    {
        public int WindowTop { get; set; }

        public int WindowLeft { get; set; }

        public int WindowHeight { get; set; }

        public int WindowWidth { get; set; }

        /// <summary>
        /// On restore only Maximized is acted on; any other stored state leaves the window's own
        /// state unchanged.
        /// </summary>
        public AbstractWindowState WindowState { get; set; }
    }

    /// <summary>
    /// Base class for Window Location preferences
    /// </summary>
    public abstract class WindowPreferences
    {
        protected const int cDefaultWindowWidth = 800;
        protected const int cDefaultWindowHeight = 600;
        protected const AbstractWindowState cDefaultWindowState = AbstractWindowState.Normal;
        /// <summary>
        /// Appended to a caller's window id to form a per-window setting name, e.g. id "Main" gives
        /// "MainLocation".
        /// </summary>
        private const string cWindowIdLocationSuffix = "Location";

        /// <summary>
        /// Registers a WindowLocation-typed user setting named after the type and reloads, so the
        /// stored value becomes readable; each singleton calls this from its constructor.
        /// </summary>
        public void InitWindowPreferences()
        {
            ReflectionUtils.CreateAndAddSetting(typeof(WindowLocation).Name, typeof(WindowLocation), ReflectionUtils.UserSettings);
            ReflectionUtils.UserSettings.Reload();
        }

        /// <summary>
        /// Any exception, such as a missing setting or a value that fails the cast, yields null,
        /// which makes the caller fall back to the window's current bounds instead of failing.
        /// </summary>
        protected WindowLocation LoadWindowLocation()
        {
            try
            {
                WindowLocation = (WindowLocation)ReflectionUtils.UserSettings[typeof(WindowLocation).Name];
            }
            catch (Exception)
            {
                WindowLocation = null;
            }

            return WindowLocation;
        }

        /// <summary>
        /// Like the parameterless overload, but reads the per-window setting, which is registered
        /// on demand when absent.
        /// </summary>
        protected WindowLocation LoadWindowLocation(string pWindowId)
        {
            try
            {
                WindowLocation = (WindowLocation)GetWindowSettingAndCreateIfNotExist(pWindowId + cWindowIdLocationSuffix);
            }
            catch (Exception)
            {
                WindowLocation = null;
            }

            return WindowLocation;
        }

        /// <summary>
        /// Both the WPF and Windows Forms classes write the unkeyed overload to this same setting
        /// name, so they overwrite each other's value.
        /// </summary>
        public static void SaveWindowLocation(WindowLocation pWindowLocation)
        {
            ReflectionUtils.UserSettings[typeof(WindowLocation).Name] = pWindowLocation;

            ReflectionUtils.UserSettings.Save();
        }

        public static void SaveWindowLocation(WindowLocation pWindowLocation, string pWindowId)
        {
            // Called only for its side effect of registering the setting when the name is unknown,
            // so the assignment below targets an existing setting.
            GetWindowSettingAndCreateIfNotExist(pWindowId + cWindowIdLocationSuffix);
            ReflectionUtils.UserSettings[pWindowId + cWindowIdLocationSuffix] = pWindowLocation;

            ReflectionUtils.UserSettings.Save();
        }

        /// <summary>
        /// Returns the stored value. If the name is not registered, it adds a WindowLocation-typed
        /// setting of that name, reloads the settings and reads again.
        /// </summary>
        private static object GetWindowSettingAndCreateIfNotExist(string pWindowSettingId)
        {
            try
            {
                return ReflectionUtils.UserSettings[pWindowSettingId];
            }
            catch (SettingsPropertyNotFoundException)
            {
                ReflectionUtils.CreateAndAddSetting(pWindowSettingId, typeof(WindowLocation), ReflectionUtils.UserSettings);
                ReflectionUtils.UserSettings.Reload();

                return ReflectionUtils.UserSettings[pWindowSettingId];
            }
        }

        protected abstract void SizeToFit();
        protected abstract void MoveIntoView();

        /// <summary>
        /// Shared working state: Load sets it, ApplyWindowLocationToWindow fills it when null, and
        /// SizeToFit and MoveIntoView modify it in place before it is applied.
        /// </summary>
        protected WindowLocation WindowLocation { get; set; }
    }

    /// <summary>
    /// Window Locaiton preferences for WPF Windows
    /// </summary>
    public class WPFWindowPreferences : WindowPreferences
    {
        /// <summary>
        /// Private, so the only instance is the static field below, created on first use of the
        /// class; the unkeyed setting is registered then.
        /// </summary>
        private WPFWindowPreferences()
        {
            InitWindowPreferences();
        }

        private static readonly WPFWindowPreferences cInstance = new WPFWindowPreferences();

        public static void LoadWindowLocation(Window pWpfWindow)
        {
            cInstance.LoadWindowLocation();
            ApplyWindowLocationToWindow(pWpfWindow);
        }

        public static void LoadWindowLocation(Window pWpfWindow, string pWindowId)
        {
            cInstance.LoadWindowLocation(pWindowId);
            ApplyWindowLocationToWindow(pWpfWindow);
        }

        /// <summary>
        /// Size is clamped before position because MoveIntoView uses the clamped height and width.
        /// A saved Minimized state is not reapplied, so the window opens normal.
        /// </summary>
        private static void ApplyWindowLocationToWindow(Window pWpfWindow)
        {
            if (cInstance.WindowLocation == null)
            {
                cInstance.WindowLocation = CreateWindowLocation(pWpfWindow);
            }

            cInstance.SizeToFit();
            cInstance.MoveIntoView();

            pWpfWindow.Top = cInstance.WindowLocation.WindowTop;
            pWpfWindow.Left = cInstance.WindowLocation.WindowLeft;
            pWpfWindow.Height = cInstance.WindowLocation.WindowHeight;
            pWpfWindow.Width = cInstance.WindowLocation.WindowWidth;

            if (cInstance.WindowLocation.WindowState == AbstractWindowState.Maximized)
            {
                pWpfWindow.WindowState = WindowState.Maximized;
            }
        }

        public static void SaveWindowLocation(Window pWpfWindow)
        {
            WindowLocation windowLocation = CreateWindowLocation(pWpfWindow);

            SaveWindowLocation(windowLocation);
        }

        public static void SaveWindowLocation(Window pWpfWindow, string pWindowId)
        {
            WindowLocation windowLocation = CreateWindowLocation(pWpfWindow);

            SaveWindowLocation(windowLocation, pWindowId);
        }

        /// <summary>
        /// For a maximized or minimized window, RestoreBounds holds the normal-state rectangle, so
        /// that is what gets saved and later restored. Double coordinates are truncated by the int
        /// casts, e.g. 100.7 becomes 100.
        /// </summary>
        public static WindowLocation CreateWindowLocation(Window pWPFWindow)
        {
            WindowLocation windowLocation = new WindowLocation();

            if (pWPFWindow.WindowState == WindowState.Normal)
            {
                windowLocation.WindowTop = (int)pWPFWindow.Top;
                windowLocation.WindowLeft = (int)pWPFWindow.Left;
                windowLocation.WindowHeight = (int)pWPFWindow.Height;
                windowLocation.WindowWidth = (int)pWPFWindow.Width;
            }
            else
            {
                windowLocation.WindowTop = (int)pWPFWindow.RestoreBounds.Top;
                windowLocation.WindowLeft = (int)pWPFWindow.RestoreBounds.Left;
                windowLocation.WindowHeight = (int)pWPFWindow.RestoreBounds.Height;
                windowLocation.WindowWidth = (int)pWPFWindow.RestoreBounds.Width;
            }

            // Converts by numeric value, so AbstractWindowState members must line up with WPF
            // WindowState values.
            windowLocation.WindowState = (AbstractWindowState)pWPFWindow.WindowState;

            return windowLocation;
        }

        /// <summary>
        /// Caps size to the virtual screen spanning all monitors, e.g. a width of 3000 with a
        /// virtual width of 2560 becomes 2560; smaller sizes are left alone and no minimum is
        /// enforced.
        /// </summary>
        protected override sealed void SizeToFit()
        {
            // Window larger than the screen?
            if (WindowLocation.WindowHeight > SystemParameters.VirtualScreenHeight)
            {
                WindowLocation.WindowHeight = (int)SystemParameters.VirtualScreenHeight;
            }
            if (WindowLocation.WindowWidth > SystemParameters.VirtualScreenWidth)
            {
                WindowLocation.WindowWidth = (int)SystemParameters.VirtualScreenWidth;
            }
        }

        /// <summary>
        /// Rules are applied in order. If more than half the window is past the bottom or right
        /// edge, it is aligned to that edge; a top or left before the virtual screen's start is
        /// reset to 0. Example: virtual top 0, height 1080, window top 900, height 400 gives 900 +
        /// 200 = 1100 &gt; 1080, so top becomes 680.
        /// </summary>
        protected override sealed void MoveIntoView()
        {
            if (WindowLocation.WindowTop + (WindowLocation.WindowHeight / 2) > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
            {
                WindowLocation.WindowTop = (int)(SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight - WindowLocation.WindowHeight); // Move window to lie entirely onscreen.
            }
            if (WindowLocation.WindowLeft + (WindowLocation.WindowWidth / 2) > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth)
            {
                WindowLocation.WindowLeft = (int)(SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - WindowLocation.WindowWidth); // Move window to lie entirely onscreen.
            }

            if (WindowLocation.WindowTop < SystemParameters.VirtualScreenTop)
            {
                WindowLocation.WindowTop = 0; // Move window to lie entirely onscreen.
            }
            if (WindowLocation.WindowLeft < SystemParameters.VirtualScreenLeft)
            {
                WindowLocation.WindowLeft = 0; // Move window to lie entirely onscreen.
            }
        }
    }

    /// <summary>
    /// Window Locaiton preferences for Windows.Forms windows
    /// </summary>
    public class WinFormsWindowPreferences : WindowPreferences
    {
        /// <summary>
        /// Private, so the static field below is the only instance; it registers the unkeyed
        /// setting on first use of the class.
        /// </summary>
        private WinFormsWindowPreferences()
        {
            InitWindowPreferences();
        }

        private static readonly WinFormsWindowPreferences cInstance = new WinFormsWindowPreferences();

        public static void LoadWindowLocation(Form pFormsWindow)
        {
            cInstance.LoadWindowLocation();
            ApplyWindowLocationToWindow(pFormsWindow);
        }

        public static void LoadWindowLocation(Form pFormsWindow, string pWindowId)
        {
            cInstance.LoadWindowLocation(pWindowId);
            ApplyWindowLocationToWindow(pFormsWindow);
        }

        /// <summary>
        /// Same order as the WPF version: fill a missing location from the form, clamp size, then
        /// position, apply, and restore only Maximized.
        /// </summary>
        private static void ApplyWindowLocationToWindow(Form pFormsWindow)
        {
            if (cInstance.WindowLocation == null)
            {
                cInstance.WindowLocation = CreateWindowLocation(pFormsWindow);
            }

            cInstance.SizeToFit();
            cInstance.MoveIntoView();

            pFormsWindow.Top = cInstance.WindowLocation.WindowTop;
            pFormsWindow.Left = cInstance.WindowLocation.WindowLeft;
            pFormsWindow.Height = cInstance.WindowLocation.WindowHeight;
            pFormsWindow.Width = cInstance.WindowLocation.WindowWidth;

            if (cInstance.WindowLocation.WindowState == AbstractWindowState.Maximized)
            {
                pFormsWindow.WindowState = FormWindowState.Maximized;
            }
        }

        public static void SaveWindowLocation(Form pFormsWindow)
        {
            WindowLocation windowLocation = CreateWindowLocation(pFormsWindow);

            SaveWindowLocation(windowLocation);
        }

        public static void SaveWindowLocation(Form pFormsWindow, string pWindowId)
        {
            WindowLocation windowLocation = CreateWindowLocation(pFormsWindow);

            SaveWindowLocation(windowLocation, pWindowId);
        }

        /// <summary>
        /// Form bounds are already integers, so no truncation occurs; RestoreBounds supplies the
        /// normal rectangle when the form is maximized or minimized.
        /// </summary>
        private static WindowLocation CreateWindowLocation(Form pFormsWindow)
        {
            WindowLocation windowLocation = new WindowLocation();

            if (pFormsWindow.WindowState == FormWindowState.Normal)
            {
                windowLocation.WindowTop = pFormsWindow.Top;
                windowLocation.WindowLeft = pFormsWindow.Left;
                windowLocation.WindowHeight = pFormsWindow.Height;
                windowLocation.WindowWidth = pFormsWindow.Width;
            }
            else
            {
                windowLocation.WindowTop = pFormsWindow.RestoreBounds.Top;
                windowLocation.WindowLeft = pFormsWindow.RestoreBounds.Left;
                windowLocation.WindowHeight = pFormsWindow.RestoreBounds.Height;
                windowLocation.WindowWidth = pFormsWindow.RestoreBounds.Width;
            }

            // Converts by numeric value, so AbstractWindowState members must line up with
            // FormWindowState values.
            windowLocation.WindowState = (AbstractWindowState)pFormsWindow.WindowState;

            return windowLocation;
        }

        protected override sealed void SizeToFit()
        {
            // SystemInformation.VirtualScreen is in pixels, unlike the WPF class, whose
            // SystemParameters values are device-independent units.
            System.Drawing.Rectangle virtualScreen = SystemInformation.VirtualScreen;

            // Window larger than the screen?
            if (WindowLocation.WindowHeight > virtualScreen.Height)
            {
                WindowLocation.WindowHeight = virtualScreen.Height;
            }
            if (WindowLocation.WindowWidth > virtualScreen.Width)
            {
                WindowLocation.WindowWidth = virtualScreen.Width;
            }
        }

        /// <summary>
        /// Same rules as the WPF version, using rectangle edges. Example: virtual screen 0..1920
        /// wide, left 1800, width 400 gives 1800 + 200 = 2000 &gt; 1920, so left becomes 1520.
        /// </summary>
        protected override sealed void MoveIntoView()
        {
            System.Drawing.Rectangle virtualScreen = SystemInformation.VirtualScreen;

            if (WindowLocation.WindowTop + (WindowLocation.WindowHeight / 2) > virtualScreen.Bottom)
            {
                WindowLocation.WindowTop = virtualScreen.Bottom - WindowLocation.WindowHeight; // Move window to lie entirely onscreen.
            }
            if (WindowLocation.WindowLeft + (WindowLocation.WindowWidth / 2) > virtualScreen.Right)
            {
                WindowLocation.WindowLeft = virtualScreen.Right - WindowLocation.WindowWidth; // Move window to lie entirely onscreen.
            }
            if (WindowLocation.WindowTop < virtualScreen.Top)
            {
                WindowLocation.WindowTop = 0; // Move window to lie entirely onscreen.
            }
            if (WindowLocation.WindowLeft < virtualScreen.Left)
            {
                WindowLocation.WindowLeft = 0; // Move window to lie entirely onscreen.
            }
        }
    }
}
