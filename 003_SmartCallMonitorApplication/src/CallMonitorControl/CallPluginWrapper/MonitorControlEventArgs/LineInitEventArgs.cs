/*
 * Event data for the result of setting up one line. It carries whether setup succeeded, the line's
 * name and id, a message, and any exception caught along the way. Every value comes in through the
 * one constructor and stays settable afterwards.
 */
using System;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs
{
    public class LineInitEventArgs :
        EventArgs
    {

        #region Fields

        private Boolean m_Initialized;
        private String m_LineName;
        private String m_LineId;
        private String m_Message;
        private Exception m_LineException;

        #endregion

        #region Properties

        public Boolean Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }

        public String LineName
        {
            get { return m_LineName; }
            set { m_LineName = value; }
        }

        public String LineId
        {
            get { return m_LineId; }
            set { m_LineId = value; }

        }

        public String Message
        {
            get { return m_Message; }
            set { m_Message = value; }

        }

        public Exception LineException
        {
            get { return m_LineException; }
            set { m_LineException = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores each argument as given, with no checks, so the strings and pEx may be null.
        /// pLineID ends up in LineId and pMesg in Message.
        /// </summary>
        public LineInitEventArgs(Boolean pInit,
                                 String pLineName,
                                 String pLineID,
                                 String pMesg,
                                 Exception pEx)
        {
            this.Initialized = pInit;
            this.LineName = pLineName;
            this.LineId = pLineID;
            this.Message = pMesg;
            this.LineException = pEx;
        }

        #endregion
    }
}
