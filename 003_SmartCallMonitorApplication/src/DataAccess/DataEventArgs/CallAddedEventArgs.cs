using System;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs
{
    /// <summary>
    /// Event arguments for a call added to the repository
    /// (a new current call or a new journal entry).
    /// </summary>
    public class CallAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the given call.
        /// </summary>
        /// <param name="pCall">The call that was added.</param>
        public CallAddedEventArgs(Call pCall)
        {
            NewCall = pCall;
        }

        /// <summary>
        /// The call that was added.
        /// </summary>
        public Call NewCall { get; private set; }
    }
}
