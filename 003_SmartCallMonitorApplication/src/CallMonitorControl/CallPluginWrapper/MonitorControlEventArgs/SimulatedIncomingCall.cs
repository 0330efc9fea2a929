/*
 * Event data for a made-up incoming call. The constructor normalizes its number to digits only and
 * turns a leading plus into a 00 prefix.
 */
using System;
using System.Text.RegularExpressions;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs
{
    public class SimulatedIncomingCall :
        EventArgs
    {

        #region Fields

        private String m_IncomingNumber;

        #endregion

        #region Properties

        public String IncomingNumber
        {
            get { return m_IncomingNumber; }
            set { m_IncomingNumber = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Example: "+12 345" is reduced to "12345", becomes "0012345" for the plus, and with
        /// pPrefixToRemove "9" becomes "90012345". "012-345" becomes "012345". A null
        /// incomingNumber throws at StartsWith.
        /// </summary>
        public SimulatedIncomingCall(String incomingNumber,
                                     String pPrefixToRemove)
        {
            Boolean startsWithPlus = false;

            // The plus is tested before stripping because the regex below removes it along with
            // every other non-digit.
            if (incomingNumber.StartsWith("+"))
            {
                startsWithPlus = true;
            }

            this.IncomingNumber = Regex.Replace(incomingNumber, "\\D", string.Empty);

            if (startsWithPlus)
            {
                this.IncomingNumber = "00" + this.IncomingNumber;

                // pPrefixToRemove is put in front only for numbers that began with a plus.
                if (!String.IsNullOrEmpty(pPrefixToRemove))
                {
                    this.IncomingNumber = pPrefixToRemove + this.IncomingNumber;
                }
            }
        }

        #endregion
    }
}
