/*
 * Passes a redirect request to handlers: the call adapter to act on, the destination number, and
 * whether it is a consultation transfer. These are public fields, set once by the constructor.
 */
using SmartCallMonitorApplication.Adapter;
using System;

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
    public class RedirectCallEventArgs : EventArgs
    {
        public CallAdapter CallAdapter;
        public string DestinationNumber; 
        public bool IsConsultationTransfer;

        public RedirectCallEventArgs(CallAdapter pAdapter, string pDestNumber, bool pIsConsultationTransfer)
        {
            CallAdapter = pAdapter;
            DestinationNumber = pDestNumber;
            IsConsultationTransfer = pIsConsultationTransfer;
        }
    }
}
