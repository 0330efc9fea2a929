/*
 * Event data for DebugHelper.DebugModeChanged. Active holds the value just assigned to
 * DebugHelper.Active, which is reported even when it did not change.
 */
using System;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class DebugModeChangedEventArgs :
        EventArgs
    {
        #region Fields

        private Boolean m_Active;

        #endregion

        #region Properties

        public Boolean Active
        {
            get { return this.m_Active; }
            set { this.m_Active = value; }
        }

        #endregion

        #region Constructor

        public DebugModeChangedEventArgs(Boolean pActive)
        {
            this.Active = pActive;
        }

        #endregion
    }
}
