/*
 * Event data that pairs a JulMar.Atapi TapiLine with a flag saying whether that line is in use.
 */
using System;
using JulMar.Atapi;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs
{
    public class UsingChangedEventArgs :
        EventArgs
    {

        #region Fields

        private TapiLine m_Line;
        private Boolean m_Using;

        #endregion

        #region Properties

        public TapiLine Line
        {
            get { return m_Line; }
            set { m_Line = value; }
        }

        public Boolean Using
        {
            get { return m_Using; }
            set { m_Using = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the backing fields directly with no checks, so a null line is accepted as is.
        /// </summary>
        public UsingChangedEventArgs(TapiLine pLine, Boolean pUsing)
        {
            this.m_Line = pLine;
            this.m_Using = pUsing;
        }

        #endregion
    }
}
