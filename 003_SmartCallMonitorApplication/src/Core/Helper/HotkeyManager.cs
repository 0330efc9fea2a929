/*
 * Keeps one system-wide hotkey registered against the window handle from WindowHelper and mirrors
 * it into the application settings. Init makes sure a HotkeySettings object exists and
 * re-registers the gesture string saved there. Every RegisterHotkey overload ends in the
 * modifier/key version, which releases the current registration, calls Win32Api.RegisterHotKey
 * with the fixed HotKeyId and, on success, stores the normalized display string back into
 * settings. The static string helpers normalize and inspect gesture strings in that stored form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using Jam.Observables;
using Jam.Win32Wrapper;
using SmartCallMonitorApplication.Core.Settings;
using Properties = SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.Core.Helper
{
  public class HotkeyManager : ObservableObject, IDisposable
  {
    /// <summary>
    /// Created lazily by Instance; Init sets it back to null when initialization throws, so the
    /// next Instance access builds a fresh manager.
    /// </summary>
    private static HotkeyManager m_HotkeyManagerInstance;
    private bool m_Initialized;

    /// <summary>
    /// Reads and writes the settings object directly, so Properties.Settings.Default.HotkeySettings
    /// must be non-null before use, which Init ensures; the private setter raises a change
    /// notification for bindings.
    /// </summary>
    public Hotkey RegisteredHotkey
    {
      get { return Properties.Settings.Default.HotkeySettings.RegisteredHotkey; }
      private set
      {
        Properties.Settings.Default.HotkeySettings.RegisteredHotkey = value;
        OnPropertyChanged(() => RegisteredHotkey);
      }
    }

    #region Singleton
    public static HotkeyManager Instance
    {
      get { return m_HotkeyManagerInstance ?? (m_HotkeyManagerInstance = new HotkeyManager()); }
    }
    #endregion
    
    public bool HotkeyRegisteredSuccesfully { get; set; }
    public bool HotkeyEnabled { get; set; }
    /// <summary>
    /// Every registration uses this same id on the same window handle, which is why RegisterHotkey
    /// releases the current hotkey before registering a new one.
    /// </summary>
    public readonly int HotKeyId = 9000; // see for detail: http://msdn.microsoft.com/de-de/library/windows/desktop/ms646279%28v=vs.85%29.aspx

    private HotkeyManager()
    {
    }

    public void Init()
    {
      // Runs only once per instance: m_Initialized is set in finally, so even a failed attempt is
      // not retried.
      if (m_Initialized) return;
      try
      {
        HotkeyEnabled = true;
        if (Properties.Settings.Default.HotkeySettings == null)
        {
          Properties.Settings.Default.HotkeySettings = new HotkeySettings();
        }
        // Re-registers the gesture saved from an earlier run; the string overload parses it back
        // into a KeyGesture.
        RegisterHotkey(Properties.Settings.Default.HotkeySettings.RegisteredHotkey.KeyGestureString);
      }
      catch (Exception ex)
      {
        DebugHelper.WriteLine(ex);
        m_HotkeyManagerInstance = null;
      }
      finally
      {
        m_Initialized = true;
      }
    }

    public bool RegisterHotkey(System.Windows.Input.ModifierKeys pKeyModifier, System.Windows.Input.Key pKey)
    {
      //first unregister the current hotkey
      UnregisterCurrentHotkey();

      try
      {
        // WPF ModifierKeys values (Alt 1, Control 2, Shift 4, Windows 8) match the Win32 modifier
        // flags, so a plain cast suffices; the key is converted to a Win32 virtual-key code, and
        // the return value decides whether the hotkey is stored.
        HotkeyRegisteredSuccesfully = Win32Api.RegisterHotKey(WindowHelper.Instance.Handle, HotKeyId, (uint)pKeyModifier, (uint)System.Windows.Input.KeyInterop.VirtualKeyFromKey(pKey));
      }
      catch (NotSupportedException)
      {
        DebugHelper.WriteLine("Hotkey combination not supported or already used.");
        HotkeyRegisteredSuccesfully = false;
      }

      // The saved string is the culture-specific display text passed through TrimGestureString,
      // e.g. a display text of "Strg+F5" is stored as "Control+F5".
      if (HotkeyRegisteredSuccesfully)
        RegisteredHotkey = new Hotkey(TrimGestureString(new System.Windows.Input.KeyGesture(pKey, pKeyModifier).GetDisplayStringForCulture(System.Globalization.CultureInfo.CurrentCulture)), HotKeyId);
      return HotkeyRegisteredSuccesfully;
    }

    public bool RegisterHotkey(System.Windows.Input.KeyGesture pGesture)
    {
      return RegisterHotkey(pGesture.Modifiers, pGesture.Key);
    }

    public bool RegisterHotkey(string pGestureString)
    {
      pGestureString = TrimGestureString(pGestureString);
      return RegisterHotkey(new System.Windows.Input.KeyGestureConverter().ConvertFromString(pGestureString) as System.Windows.Input.KeyGesture);
    }

    public bool UnregisterHotkey(Hotkey pHotkey)
    {
      // Only on success is the saved gesture string cleared; on failure the settings are left
      // unchanged.
      bool result = Win32Api.UnregisterHotKey(WindowHelper.Instance.Handle, pHotkey.Id);
      if (result)
      {
        Properties.Settings.Default.HotkeySettings.RegisteredHotkey.KeyGestureString = string.Empty;
      }
      return result;
    }

    public bool UnregisterCurrentHotkey()
    {
      if (RegisteredHotkey == null) return false;
      // The flag is cleared before the OS call, so it reads false even when unregistering fails.
      HotkeyRegisteredSuccesfully = false;
      return UnregisterHotkey(RegisteredHotkey);
    }

    public void Dispose()
    {
      UnregisterCurrentHotkey();
    }


    /// <summary>
    /// Joins the list with "+" and normalizes it: ["Ctrl","Shift","F5"] gives "Control+Shift+F5";
    /// an empty list gives an empty string.
    /// </summary>
    public static string ConvertToGestureString(List<string> pKeyList)
    {
      string gestureString = string.Empty;
      if (pKeyList.Count > 0)
      {
        gestureString += pKeyList.First();
        for (int i = 1; i<pKeyList.Count; ++i)
        {
          gestureString = gestureString + "+" + pKeyList[i];
        }
      }
      gestureString = TrimGestureString(gestureString);
      return gestureString;
    }

    /// <summary>
    /// Rewrites "Strg" and "Ctrl" to "Control" and deletes every "Left" and "Right" substring, e.g.
    /// "LeftCtrl+F5" becomes "Ctrl+F5" and then "Control+F5"; all matches are plain substrings
    /// anywhere in the text.
    /// </summary>
    public static string TrimGestureString(string pGestureString)
    {
      if (pGestureString.Contains("Strg"))
      {
        pGestureString = pGestureString.Replace("Strg", "Control");
      }
      if (pGestureString.Contains("Left"))
      {
        pGestureString = pGestureString.Replace("Left", "");
      }
      if (pGestureString.Contains("Right"))
      {
        pGestureString = pGestureString.Replace("Right", "");
      }
      if (pGestureString.Contains("Ctrl"))
      {
        pGestureString = pGestureString.Replace("Ctrl", "Control");
      }
      return pGestureString;
    }

    /// <summary>
    /// Counts each of Control, Alt and Shift at most once by substring match, so the result runs
    /// from 0 to 3; "Control+Alt+F5" gives 2.
    /// </summary>
    public static int GetModifierCount(string pGestureString)
    {
      int index = 0;
      if (pGestureString.Contains("Control"))
      {
        ++index;
      }
      if (pGestureString.Contains("Alt"))
      {
        ++index;
      }
      if (pGestureString.Contains("Shift"))
      {
        ++index;
      }
      return index;
    }
  }
}
