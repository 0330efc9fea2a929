using System;
using System.Collections.Generic;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs
{
    /// <summary>
    /// Reports the overall result of setting up the monitored lines; FailedLines lists the lines
    /// that could not be set up.
    /// </summary>
    public class InitEventArgs :
        EventArgs
    {
        #region Properties

        public System.Boolean Success { get; set; }
        public List<String> FailedLines { get; set; }
        public String Message { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// pFailedLines defaults to null, so handlers must treat a null list as "no failures
        /// reported", not as an empty list.
        /// </summary>
        public InitEventArgs(Boolean pSuccess,
                             List<String> pFailedLines = null)
        {
            this.Success = pSuccess;
            this.FailedLines = pFailedLines;
        }

        /// <summary>
        /// Carries a message that tells why the init succeeded or failed. pFailedLines is optional,
        /// so a call with a literal null as second argument still takes the constructor above.
        /// </summary>
        public InitEventArgs(Boolean pSuccess,
                             String pMessage,
                             List<String> pFailedLines = null)
            : this(pSuccess, pFailedLines)
        {
            this.Message = pMessage;
        }

        #endregion

    }
}
