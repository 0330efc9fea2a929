using System;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
    /// <summary>
    /// EventArgs class to transmit information about a missed call.
    /// </summary>
	public class CallMissedEventArgs : EventArgs
	{
        /// <summary>
        /// Missed call.
        /// </summary>
        public Call MissedCall;

        /// <summary>
        /// Construter.
        /// </summary>
        /// <param name="pMissedCall">Missed call</param>
		public CallMissedEventArgs( Call pMissedCall )
		{
			// The call is stored by reference and may be null, as no check is made.
			MissedCall = pMissedCall;
		}
	}
}
