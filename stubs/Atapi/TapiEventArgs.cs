// Stand-in for JulMar.Atapi (TAPI 2.x wrapper): the event arguments of line events that the simulated device raises.

using System;

namespace JulMar.Atapi
{
    /// <summary>
    /// A new call appeared on the line.
    /// </summary>
    public class NewCallEventArgs : EventArgs
    {
        internal NewCallEventArgs(TapiCall pCall)
        {
            Call = pCall;
        }

        /// <summary>The new call.</summary>
        public TapiCall Call { get; private set; }
    }

    /// <summary>
    /// A call changed its state.
    /// </summary>
    public class CallStateEventArgs : EventArgs
    {
        internal CallStateEventArgs(TapiCall pCall, CallState pCallState, CallState pOldCallState)
        {
            Call = pCall;
            CallState = pCallState;
            OldCallState = pOldCallState;
        }

        /// <summary>The call.</summary>
        public TapiCall Call { get; private set; }

        /// <summary>The new state.</summary>
        public CallState CallState { get; private set; }

        /// <summary>The state before the change.</summary>
        public CallState OldCallState { get; private set; }
    }

    /// <summary>
    /// A call became connected.
    /// </summary>
    public class ConnectedCallStateEventArgs : CallStateEventArgs
    {
        internal ConnectedCallStateEventArgs(TapiCall pCall, CallState pOldCallState, ConnectModes pMode)
            : base(pCall, CallState.Connected, pOldCallState)
        {
            Mode = pMode;
        }

        /// <summary>How the call is connected.</summary>
        public ConnectModes Mode { get; private set; }
    }

    /// <summary>
    /// Information of a call changed.
    /// </summary>
    public class CallInfoChangeEventArgs : EventArgs
    {
        internal CallInfoChangeEventArgs(TapiCall pCall, CallInfoChangeTypes pChange)
        {
            Call = pCall;
            Change = pChange;
        }

        /// <summary>The call.</summary>
        public TapiCall Call { get; private set; }

        /// <summary>What changed.</summary>
        public CallInfoChangeTypes Change { get; private set; }
    }

    /// <summary>
    /// Information of a line changed.
    /// </summary>
    public class LineInfoChangeEventArgs : EventArgs
    {
        internal LineInfoChangeEventArgs(TapiLine pLine, LineInfoChangeTypes pChange)
        {
            Line = pLine;
            Change = pChange;
        }

        /// <summary>The line.</summary>
        public TapiLine Line { get; private set; }

        /// <summary>What changed.</summary>
        public LineInfoChangeTypes Change { get; private set; }
    }

    /// <summary>
    /// Information of a line address changed.
    /// </summary>
    public class AddressInfoChangeEventArgs : EventArgs
    {
        internal AddressInfoChangeEventArgs()
        {
        }
    }
}
