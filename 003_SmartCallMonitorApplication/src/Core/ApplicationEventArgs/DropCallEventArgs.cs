using System;
using SmartCallMonitorApplication.Adapter;

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
    /// <summary>
    /// EventArgs for an call abort request.
    /// </summary>
	public class DropCallEventArgs : EventArgs
	{
        /// <summary>
        /// Accessor of the calling adapter.
        /// </summary>
		public CallAdapter CallAdapter { get; set; }

        /// <summary>
        /// Constructer.
        /// </summary>
        /// <param name="pAdapter">Calling CallAdapter</param>
		public DropCallEventArgs( CallAdapter pAdapter )
		{
			// The adapter is stored as given with no null check, and the settable property lets
			// handlers replace it.
			CallAdapter = pAdapter;
		}
	}
}
