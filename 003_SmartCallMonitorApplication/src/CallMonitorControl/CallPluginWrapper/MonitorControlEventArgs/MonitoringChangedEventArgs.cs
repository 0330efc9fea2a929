/*
 * Event data that pairs a JulMar.Atapi TapiLine with a flag saying whether monitoring of that line
 * is now on or off.
 */
using System;
using JulMar.Atapi;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs
{
    public class MonitoringChangedEventArgs :
        EventArgs
    {

        #region Fields

        private TapiLine m_Line;
        private Boolean m_MonitoringActive;

        #endregion

        #region Properties

        public TapiLine Line
        {
            get { return m_Line; }
            set { m_Line = value; }
        }

        public Boolean MonitoringActive
        {
            get { return m_MonitoringActive; }
            set { m_MonitoringActive = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Writes the backing fields directly rather than through the property setters, with no
        /// check, so a null line is accepted.
        /// </summary>
        public MonitoringChangedEventArgs(TapiLine pLine, Boolean pMonitoringActive)
        {
            this.m_Line = pLine;
            this.m_MonitoringActive = pMonitoringActive;
        }

        #endregion
    }
}
