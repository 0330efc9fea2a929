/*
 * Bundles the call to place with the line adapter it should go out on, so a make-call handler gets
 * both in one argument.
 */
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Models;
using System;

namespace SmartCallMonitorApplication.Core.ApplicationEventArgs
{
    public class MakeCallEventArgs : EventArgs
    {
        public LineAdapter LineAdapter { get; set; }
        public Call Call { get; set; }

        public MakeCallEventArgs(Call pCall, LineAdapter pLineAdapter)
        {
            Call = pCall;
            LineAdapter = pLineAdapter;
        }
    }
}
