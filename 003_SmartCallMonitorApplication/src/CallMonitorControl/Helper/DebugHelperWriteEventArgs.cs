/*
 * Carries one piece of text that DebugHelper.WriteLine hands to DebugWrite subscribers, together
 * with the level it was logged at.
 */
using System;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class DebugHelperWriteEventArgs :
        EventArgs
    {

        #region Fields

        private String m_Message;
        private Boolean m_Error;
        private DebugHelper.LogLevel m_LogLevel;

        #endregion

        #region Properties

        public String Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        /// <summary>
        /// WriteLine sets this to false for text from its message argument and to true for the
        /// ToString of its object argument, so it marks the source of the text.
        /// </summary>
        public Boolean Error
        {
            get { return m_Error; }
            set { m_Error = value; }
        }

        public DebugHelper.LogLevel LogLevel
        {
            get { return m_LogLevel; }
            set { m_LogLevel = value; }
        }

        #endregion

        #region Constructor

        public DebugHelperWriteEventArgs(String pMsg, Boolean pErr, DebugHelper.LogLevel pLogLevel)
        {
            this.Message = pMsg;
            this.Error = pErr;
            this.LogLevel = pLogLevel;
        }

        #endregion
    }
}
