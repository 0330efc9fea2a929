/*
 * Event data that carries the CallAdapter a hold request refers to; the constructor stores the
 * adapter unchanged.
 */
using System;
using SmartCallMonitorApplication.Adapter;

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
	public class HoldCallEventArgs : EventArgs
	{
        public CallAdapter CallAdapter { get; set; }

        public HoldCallEventArgs( CallAdapter pAdapter )
		{
			CallAdapter = pAdapter;
		}
	}
}
