using System;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs
{
    /// <summary>
    /// Event arguments for a call removed from the repository
    /// (a finished current call or a deleted journal entry).
    /// </summary>
    public class CallRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the given call.
        /// </summary>
        /// <param name="pCall">The call that was removed.</param>
        public CallRemovedEventArgs(Call pCall)
        {
            Call = pCall;
        }

        /// <summary>
        /// The call that was removed.
        /// </summary>
        public Call Call { get; private set; }
    }
}
