// Stand-in for the telephony device behind JulMar.Atapi (Windows TAPI): the simulated device's state. A caller (a test)
// defines lines, rings a line, changes a call's state or info, or hangs up; the lines that the program has opened then
// raise the events a TAPI line raises. The device has no countries or calling locations. The state is static and addressed by permanent
// line id, since the program builds a new TapiManager and new line objects on every init pass.

using System;
using System.Collections.Generic;
using System.Linq;

namespace JulMar.Atapi
{
    /// <summary>
    /// One line of the simulated device, addressed by its permanent id.
    /// </summary>
    public class SimulatedLine
    {
        internal readonly List<TapiCall> m_Calls = new List<TapiCall>();
        internal readonly List<TapiLine> m_OpenLines = new List<TapiLine>();

        internal SimulatedLine(int pPermanentId, string pName, string[] pAddresses)
        {
            PermanentId = pPermanentId;
            Name = pName;
            Addresses = pAddresses;
            IsValid = true;
            SupportsVoiceCalls = true;
            SupportsMakeCall = true;
        }

        /// <summary>The permanent line id.</summary>
        public int PermanentId { get; private set; }

        /// <summary>The line name.</summary>
        public string Name { get; private set; }

        /// <summary>The numbers of the line's addresses.</summary>
        public string[] Addresses { get; private set; }

        /// <summary>False makes the line report itself invalid.</summary>
        public bool IsValid { get; set; }

        /// <summary>False makes the line report that it carries no voice calls.</summary>
        public bool SupportsVoiceCalls { get; set; }

        /// <summary>False makes the line refuse to place calls.</summary>
        public bool SupportsMakeCall { get; set; }

        /// <summary>True makes opening the line fail with a TapiException.</summary>
        public bool FailOnOpen { get; set; }

        /// <summary>
        /// The line object that newly created calls belong to: the first open one, else the newest one.
        /// </summary>
        internal TapiLine CurrentLine { get; set; }
    }

    /// <summary>
    /// The simulated telephony device: its lines and what happens on them.
    /// </summary>
    public static class TapiSimulator
    {
        private static readonly object m_Lock = new object();
        private static readonly List<SimulatedLine> m_Lines = new List<SimulatedLine>();
        private static int m_NextCallId = 1;

        /// <summary>
        /// Removes every line and call.
        /// </summary>
        public static void Reset()
        {
            lock (m_Lock)
            {
                m_Lines.Clear();
            }
        }

        /// <summary>
        /// Adds a line with the given permanent id, name and address numbers.
        /// </summary>
        public static SimulatedLine AddLine(int pPermanentId, string pName, params string[] pAddresses)
        {
            var line = new SimulatedLine(pPermanentId, pName, pAddresses);
            lock (m_Lock)
            {
                m_Lines.Add(line);
            }
            return line;
        }

        /// <summary>
        /// Rings the line: a new offering call from the given caller to the line's first address.
        /// </summary>
        public static TapiCall Ring(int pPermanentId, string pCallerId, string pCallerName,
            CallOrigins pOrigin = CallOrigins.External, CallReasons pReason = CallReasons.Direct)
        {
            SimulatedLine line = GetLine(pPermanentId);
            TapiLine owner = line.CurrentLine;
            TapiAddress address = owner != null && owner.Addresses.Length > 0 ? owner.Addresses[0] : null;

            var call = new TapiCall(owner, address, pOrigin, pReason, Privilege.Monitor);
            call.CallerId = pCallerId ?? String.Empty;
            call.CallerName = pCallerName ?? String.Empty;
            call.CalledId = line.Addresses.Length > 0 ? line.Addresses[0] : String.Empty;
            AddCall(line, call, CallState.Offering);
            return call;
        }

        /// <summary>
        /// Moves the call to the given state. Idle removes it from the line.
        /// </summary>
        public static void SetState(TapiCall pCall, CallState pState)
        {
            SetState(pCall, pState, ConnectModes.Active);
        }

        /// <summary>
        /// Moves the call to the given state, with the connect mode used when the state is Connected.
        /// </summary>
        public static void SetState(TapiCall pCall, CallState pState, ConnectModes pMode)
        {
            CallState oldState = pCall.CallState;
            SimulatedLine line = GetLine(pCall.PermanentLineId);
            lock (m_Lock)
            {
                pCall.CallState = pState;
                if (pState == CallState.Idle)
                {
                    line.m_Calls.Remove(pCall);
                }
            }

            CallStateEventArgs args = pState == CallState.Connected
                ? new ConnectedCallStateEventArgs(pCall, oldState, pMode)
                : new CallStateEventArgs(pCall, pState, oldState);
            foreach (TapiLine openLine in OpenLines(line, pCall))
            {
                openLine.RaiseCallStateChanged(args);
            }
        }

        /// <summary>
        /// Changes one number and name of the call (caller, called, connected, redirection or redirecting party).
        /// </summary>
        public static void SetInfo(TapiCall pCall, CallInfoChangeTypes pChange, string pId, string pName)
        {
            pId = pId ?? String.Empty;
            pName = pName ?? String.Empty;
            switch (pChange)
            {
                case CallInfoChangeTypes.CallerId:
                    pCall.CallerId = pId;
                    pCall.CallerName = pName;
                    break;
                case CallInfoChangeTypes.CalledId:
                    pCall.CalledId = pId;
                    pCall.CalledName = pName;
                    break;
                case CallInfoChangeTypes.ConnectedId:
                    pCall.ConnectedId = pId;
                    pCall.ConnectedName = pName;
                    break;
                case CallInfoChangeTypes.RedirectionId:
                    pCall.RedirectionId = pId;
                    pCall.RedirectionName = pName;
                    break;
                case CallInfoChangeTypes.RedirectingId:
                    pCall.RedirectingId = pId;
                    pCall.RedirectingName = pName;
                    break;
                default:
                    throw new ArgumentException("Only a party's number and name can be set.", "pChange");
            }
            RaiseInfoChanged(pCall, pChange);
        }

        /// <summary>
        /// The other party hangs up: the call goes Disconnected, then Idle, and leaves the line.
        /// </summary>
        public static void Hangup(TapiCall pCall)
        {
            SetState(pCall, CallState.Disconnected);
            SetState(pCall, CallState.Idle);
        }

        #region Device internals

        /// <summary>
        /// The line definitions in the order they were added.
        /// </summary>
        internal static SimulatedLine[] Lines
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Lines.ToArray();
                }
            }
        }

        /// <summary>
        /// The countries and calling locations: none.
        /// </summary>
        internal static LocationInformation GetLocationInformation()
        {
            return new LocationInformation(new Country[0], new CallingLocation[0]);
        }

        /// <summary>
        /// The line with the given permanent id; a TapiException when there is none.
        /// </summary>
        internal static SimulatedLine GetLine(int pPermanentId)
        {
            lock (m_Lock)
            {
                SimulatedLine line = m_Lines.Find(l => l.PermanentId == pPermanentId);
                if (line == null)
                {
                    throw new TapiException("No line with permanent id " + pPermanentId + ".");
                }
                return line;
            }
        }

        /// <summary>
        /// The calls now on the line.
        /// </summary>
        internal static TapiCall[] GetCalls(int pPermanentId)
        {
            SimulatedLine line = GetLine(pPermanentId);
            lock (m_Lock)
            {
                return line.m_Calls.ToArray();
            }
        }

        /// <summary>
        /// Records a newly built line object; calls go to it while no line object of the line is open.
        /// </summary>
        internal static void AddLineObject(SimulatedLine pLine, TapiLine pTapiLine)
        {
            lock (m_Lock)
            {
                if (pLine.m_OpenLines.Count == 0)
                {
                    pLine.CurrentLine = pTapiLine;
                }
            }
        }

        /// <summary>
        /// Marks the line object open or closed on its line.
        /// </summary>
        internal static void SetOpen(SimulatedLine pLine, TapiLine pTapiLine, bool pOpen)
        {
            lock (m_Lock)
            {
                if (pOpen)
                {
                    pLine.m_OpenLines.Add(pTapiLine);
                    pLine.CurrentLine = pTapiLine;
                }
                else
                {
                    pLine.m_OpenLines.Remove(pTapiLine);
                    if (pLine.CurrentLine == pTapiLine && pLine.m_OpenLines.Count > 0)
                    {
                        pLine.CurrentLine = pLine.m_OpenLines[0];
                    }
                }
            }
        }

        /// <summary>
        /// Gives the call a new id, puts it on the line in the given state and raises NewCall and CallStateChanged.
        /// </summary>
        internal static void AddCall(SimulatedLine pLine, TapiCall pCall, CallState pState)
        {
            lock (m_Lock)
            {
                pCall.Id = m_NextCallId++;
                pCall.PermanentLineId = pLine.PermanentId;
                pCall.CallState = pState;
                pLine.m_Calls.Add(pCall);
            }

            var stateArgs = new CallStateEventArgs(pCall, pState, CallState.None);
            foreach (TapiLine openLine in OpenLines(pLine, pCall))
            {
                openLine.RaiseNewCall(new NewCallEventArgs(pCall));
                openLine.RaiseCallStateChanged(stateArgs);
            }
        }

        /// <summary>
        /// Raises CallInfoChanged for the call on its open line objects.
        /// </summary>
        internal static void RaiseInfoChanged(TapiCall pCall, CallInfoChangeTypes pChange)
        {
            SimulatedLine line = GetLine(pCall.PermanentLineId);
            var args = new CallInfoChangeEventArgs(pCall, pChange);
            foreach (TapiLine openLine in OpenLines(line, pCall))
            {
                openLine.RaiseCallInfoChanged(args);
            }
        }

        /// <summary>
        /// The open line objects of the line; the call, when given, is moved onto the first of them.
        /// </summary>
        private static List<TapiLine> OpenLines(SimulatedLine pLine, TapiCall pCall)
        {
            lock (m_Lock)
            {
                List<TapiLine> openLines = pLine.m_OpenLines.ToList();
                if (pCall != null && openLines.Count > 0 && !openLines.Contains(pCall.Line))
                {
                    pCall.MoveTo(openLines[0]);
                }
                return openLines;
            }
        }

        #endregion
    }
}
