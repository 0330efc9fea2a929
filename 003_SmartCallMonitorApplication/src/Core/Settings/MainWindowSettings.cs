/*
 * Serializable window layout state. The two flags notify through ObservableObject when set, while
 * position, size and WindowState are plain properties that notify no one.
 */
using Jam.Observables;
using System;
using System.Windows;

namespace SmartCallMonitorApplication.Core.Settings
{
    [Serializable]
    public class MainWindowSettings : ObservableObject
    {
        #region Propterties

        public bool PhoneSliderVisible
        {
            get { return m_PhoneSliderVisible; }
            set
            {
                m_PhoneSliderVisible = value;
                // This raises the notification on every assignment, even when the value does not
                // change.
                OnPropertyChanged(() => PhoneSliderVisible);
            }
        }

        public bool RibbonBarMinimized
        {
            get { return m_RibbonBarMinimized; }
            set
            {
                m_RibbonBarMinimized = value;
                OnPropertyChanged(() => RibbonBarMinimized);
            }
        }

        /// <summary>
        /// Doubles default to 0, so a fresh instance has no usable size until values are assigned.
        /// </summary>
        public double PositionLeft { get; set; }
        public double PositionTop { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>
        /// The default is WindowState.Normal, the enum's zero value.
        /// </summary>
        public WindowState WindowState { get; set; }

        #endregion Propterties

        #region Fields

        private bool m_PhoneSliderVisible;
        private bool m_RibbonBarMinimized;

        #endregion Fields
    }
}
