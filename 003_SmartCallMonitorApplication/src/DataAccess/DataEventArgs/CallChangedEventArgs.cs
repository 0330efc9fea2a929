using System;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs
{
    /// <summary>
    /// Event arguments for a call whose information changed
    /// (state, number, contact).
    /// </summary>
    public class CallChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the given call.
        /// </summary>
        /// <param name="pCall">The call whose information changed.</param>
        public CallChangedEventArgs(Call pCall)
        {
            ChangedCall = pCall;
        }

        /// <summary>
        /// The call whose information changed.
        /// </summary>
        public Call ChangedCall { get; private set; }
    }
}
