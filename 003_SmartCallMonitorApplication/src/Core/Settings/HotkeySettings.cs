/*
 * Serializable, observable wrapper around one Hotkey value, so bindings are notified when the
 * whole hotkey is replaced.
 */
using Jam.Observables;
using SmartCallMonitorApplication.Core.Helper;
using System;

namespace SmartCallMonitorApplication.Core.Settings
{
    [Serializable]
    public class HotkeySettings : ObservableObject
    {
        #region Fields

        private Hotkey m_RegisteredHotkey;

        #endregion Fields

        #region Properties

        public Hotkey RegisteredHotkey
        {
            // A default Hotkey is created on first read, so callers never see null, even after
            // deserialization or after null is assigned.
            get { return m_RegisteredHotkey ?? (m_RegisteredHotkey = new Hotkey()); }
            set
            {
                m_RegisteredHotkey = value;
                // Only assignment notifies listeners, and the lazy creation in the getter raises
                // no event.
                OnPropertyChanged(() => RegisteredHotkey);
            }
        }

        #endregion Properties

        #region Constructors

        public HotkeySettings()
        {
        }

        #endregion Constructors
    }
}
