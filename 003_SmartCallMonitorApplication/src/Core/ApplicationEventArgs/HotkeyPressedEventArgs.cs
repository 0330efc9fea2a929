/*
 * Carries the hotkey reported by a hotkey-pressed event. It either builds the hotkey from a key
 * gesture's display text and an id, or takes a ready Hotkey.
 */
using SmartCallMonitorApplication.Core.Helper;
using System;
using System.Windows.Input;

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
    public class HotkeyPressedEventArgs : EventArgs
    {
        public Hotkey Hotkey { get; set; }

        public HotkeyPressedEventArgs() { }

        public HotkeyPressedEventArgs(KeyGesture pKeyGesture, int pId)
        {
            Hotkey = new Hotkey(pKeyGesture.DisplayString, pId);
        }

        public HotkeyPressedEventArgs(Hotkey pHotkey)
        {
            Hotkey = pHotkey;
        }
    }
}
