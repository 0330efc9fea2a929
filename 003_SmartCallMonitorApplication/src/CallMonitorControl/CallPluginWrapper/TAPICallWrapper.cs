/*
 * Connects the TAPI lines exposed by JulMar.Atapi to the application's call model. Each pass opens
 * every valid, voice-capable line that is not listed in LinesToIgnore and subscribes to its call,
 * line and address events. Each TAPI call is turned into a Models.Call with a status and passed on
 * as NewCall, CallStateChanged, CallInfoChanged, LineInfoChanged or AddressChanged. Initialization
 * runs on STA background threads and retries up to MaxRetries times after SleepBeforeRetry ms when
 * a line fails, then reports InitFinished with the failed line names. An optional timer restarts
 * TAPI by shutting down and reinitializing, waiting while the data repository still holds current
 * calls.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Jam.ExtensionMethods;
using JulMar.Atapi;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Properties;
using Models = SmartCallMonitorApplication.Models;
using NewCallEventArgs = SmartCallMonitorApplication.Core.ApplicationEventArgs.NewCallEventArgs;

#endregion

namespace CallMonitorControl.CallPluginWrapper
{
    /// <summary>
    /// The event handlers and InitMonitorOnAllLinesBackground are marked
    /// MethodImplOptions.Synchronized, which locks on this instance, so TAPI events wait while an
    /// init pass runs and an init pass waits for a running handler.
    /// </summary>
    public class TAPICallWrapper : SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.CallPluginWrapper, ICallPluginWrapper, ICallPlugin
    {
        /// <summary>
        /// Upper bound for m_MaxRetryCount; with 10, an init sequence makes one first pass plus up
        /// to 10 retries before failed lines are reported.
        /// </summary>
        private int m_MaxRetries = 10;
        /// <summary>
        /// Milliseconds slept before each retry; it is a public field and is read again each time a
        /// retry is scheduled.
        /// </summary>
        public int SleepBeforeRetry = 6000;
        /// <summary>
        /// Retries used in the current init sequence; it is incremented before each retry and reset
        /// to zero only when a pass reaches the end and raises InitFinished.
        /// </summary>
        private int m_MaxRetryCount;
        /// <summary>
        /// Names of lines that could not be opened or subscribed, or that stayed invalid after
        /// retries ran out; cleared at the start of each pass and handed out through InitEventArgs.
        /// </summary>
        private List<string> m_FailedLines = new List<string>();
        private StringCollection m_LinesToIgnore;
        /// <summary>
        /// TAPI calls already announced through NewCall; OnNewCall and OnCallInfoChanged check it
        /// before announcing, and OnCallInfoChanged removes a call that goes Idle.
        /// </summary>
        public List<TapiCall> CurrentCallList;
        private CallInfo.CallType m_CallTypesToHandle;
        private int m_SleepOnLineInit;
        private Timer m_RestartTimer;
        private Thread m_WaitingThread;

        /// <summary>
        /// Set to true after StopRestartTimer disposes the timer; m_RestartTimer still holds the
        /// disposed object, so this flag, not a null check, tells a live timer from a stopped one.
        /// </summary>
        private bool m_RestartTimerStopped;
        /// <summary>
        /// Set while a waiting thread polls for calls to end, so later timer ticks do not start a
        /// second waiting thread.
        /// </summary>
        private bool m_WaitingThreadRunning;

        private bool m_RestartEnabled;

        private int m_RestartIntervalMs;

        /// <summary>
        /// True while InitMonitorOnAllLinesBackground runs; RestartTapi and InitMonitorOnAllLines
        /// return early while it is set.
        /// </summary>
        private bool m_IsInitializing;
        /// <summary>
        /// Thread started by InitMonitorOnAllLines; the init pass checks its ThreadState for an
        /// abort request, and ShutdownMonitorOnAllLines aborts it while it is alive.
        /// </summary>
        private Thread m_InitTapiLines;


        public int MaxRetries
        {
            get{return m_MaxRetries;}
            set{m_MaxRetries = value;}
        }

        public StringCollection LinesToIgnore
        {
            get
            {
                // Created on first read, so callers never get null and the init pass can call
                // Contains right away.
                return m_LinesToIgnore ?? (m_LinesToIgnore = new StringCollection());
            }
            set{m_LinesToIgnore = value;}
        }

        public List<TapiLineAdapter> CurrentLines { get; set; }

        public TAPICallWrapper()
        {
            CurrentLines = new List<TapiLineAdapter>();
            CurrentCallList = new List<TapiCall>();
        }

        public CallInfo.CallType CallTypesToHandle
        {
            get
            {
                return m_CallTypesToHandle;
            }
            set
            {
                m_CallTypesToHandle = value;
            }
        }

        /// <exclude/>
        public int SleepOnLineInit
        {
            get { return m_SleepOnLineInit; }
            set { m_SleepOnLineInit = value; }
        }

        public bool RestartEnabled
        {
            get
            {
                return m_RestartEnabled;
            }
            set
            {
                // Assigning the current value again does nothing, so an already running timer is
                // not touched.
                if (value == m_RestartEnabled)
                    return;

                m_RestartEnabled = value;

                // true creates the timer through StartRestartTimer and false disposes it through
                // StopRestartTimer.
                if (value == true)
                {
                    StartRestartTimer();
                }
                else
                {
                    StopRestartTimer();
                }
            }
        }

        public int RestartIntervalMs
        {
            get
            { 
                return m_RestartIntervalMs;
            }
            set
            {
                // A new interval goes to a live timer at once through UpdateRestartTimer; before
                // the timer is started, StartRestartTimer reads the stored value.
                if (value == m_RestartIntervalMs) 
                    return;

                m_RestartIntervalMs = value;
                UpdateRestartTimer();
            }
        }

        private void StartRestartTimer()
        {
            // A timer that exists and was not stopped is already running, so a second start
            // returns instead of creating a parallel timer.
            if(m_RestartTimer != null)
            {
                if (!m_RestartTimerStopped)
                    return;
            }

            m_RestartTimerStopped = false;
            // Due time and period are both RestartIntervalMs: with 600000 the first RestartTapi
            // call comes after 600000 ms and then every 600000 ms. With 0 the timer fires once at
            // once and does not repeat, and with -1 it never fires.
            m_RestartTimer = new Timer(RestartTapi, null, RestartIntervalMs, RestartIntervalMs);
        }

        private void UpdateRestartTimer()
        {
            if (m_RestartTimer == null)
                return;

            if (m_RestartTimerStopped)
                return;

            // Change resets both due time and period, so the countdown starts again from the new
            // interval.
            m_RestartTimer.Change(RestartIntervalMs, RestartIntervalMs);
        }

        private void StopRestartTimer()
        {
            if (m_RestartTimer == null)
                return;

            if (m_RestartTimerStopped)
                return;

            // Dispose stops further callbacks; StartRestartTimer later replaces the disposed
            // object with a new timer.
            m_RestartTimer.Dispose();
            m_RestartTimerStopped = true;
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread at each tick; pObj is the null state passed
        /// to the timer.
        /// </summary>
        private void RestartTapi(Object pObj)
        {
            ThreadStart newThread = null;

            // A tick that comes during an init pass or while a waiting thread is active is
            // dropped; the next tick tries again.
            if(m_IsInitializing)
            {
                return;
            }

            if (m_WaitingThreadRunning)
            {
                return;
            }

            // With no calls in the repository, the restart starts at once; otherwise a waiting
            // thread holds the restart back until the repository's call list is empty.
            if (CallMonitorManager.Instance.DataRepository.CurrentCalls.Count == 0)
            {
                RetryTapiInitialization();
                return;
            }

            // Set before the thread is created, so a tick arriving in between already sees it and
            // returns.
            m_WaitingThreadRunning = true;

            newThread = () =>
            {
                // Polls the repository every 5000 ms; a call that never leaves the list keeps this
                // loop running.
                while (CallMonitorManager.Instance.DataRepository.CurrentCalls.Count > 0)
                {
                    DebugHelper.WriteLine("Delay TAPI restart...");
                    Thread.Sleep(5000);
                }
                DebugHelper.WriteLine("No current calls anymore. Restart TAPI.");
                RetryTapiInitialization();
                m_WaitingThreadRunning = false;
            };

            this.m_WaitingThread = new Thread(newThread);
            // Runs in an STA apartment, like the other threads that shut down and initialize TAPI.
            m_WaitingThread.SetApartmentState(ApartmentState.STA);
            m_WaitingThread.Start();
        }

        #region Events

         #region NewCall
        /// <exclude/>
        public new event EventHandler<NewCallEventArgs> NewCall;
        #endregion

        #region InitStarted
        /// <exclude/>
        public new event Action InitStarted;
        #endregion

        #region InitFinished
        /// <exclude/>
        public new event Action<InitEventArgs> InitFinished;
        #endregion

        #region ShutdownStarted
        /// <exclude/>
        public new event Action ShutdownStarted;
        #endregion

        #region ShutdownFinished
        /// <exclude/>
        public new event Action ShutdownFinished;
        #endregion

        #region MonitoringChanged
        /// <exclude/>
        public new event EventHandler<MonitoringChangedEventArgs> MonitoringChanged;
        #endregion

        #region AddressChanged
        /// <exclude/>
        public new event EventHandler<AddressInfoChangeEventArgs> AddressChanged;
        #endregion

        #region CallInfoChanged
        /// <exclude/>
        public new event EventHandler<CallInfoChangedEventArgs> CallInfoChanged;
        #endregion

        #region CallStateChanged
        /// <exclude/>
        public new event EventHandler<CallStateChangedEventArgs> CallStateChanged;
        #endregion

        #region LineInfoChanged
        /// <exclude/>
        public new event EventHandler<LineChangedEventArgs> LineInfoChanged;
        #endregion

        #endregion

        #region SimulateEvents

        private void WriteTapiCallToDebug(TapiCall pCall)
        {
            // A placeholder is used when the call has no address object, or when its address
            // string is null or empty.
            String Address = "no address given";
            if(pCall.Address!=null)
            {
                if (!pCall.Address.Address.IsNullOrEmpty())
                {
                    Address = pCall.Address.Address;
                }
            }

            String debugstring = "Address: " + Address + 
                "\nCalledId: " + pCall.CalledId + "\nCalledName: " + pCall.CalledName +
                "\nCallerId: " + pCall.CallerId + "\nCallerName: " + pCall.CallerName +
                "\nConnectedId: " + pCall.ConnectedId + "\nConnectedName: " + pCall.ConnectedName +
                "\nRedirectingId: " + pCall.RedirectingId + "\nRedirectingName: " + pCall.RedirectingName +
                "\nRedirectionId: " + pCall.RedirectionId + "\nRedirectionName: " + pCall.RedirectionName + 
                "\nRelatedId: " + pCall.RelatedId + "\nCallOrigin: " + pCall.CallOrigin + 
                "\nCallReason: " + pCall.CallReason + "\nCallState: " + pCall.CallState;

            DebugHelper.WriteLine(debugstring);
        }

        /// <summary>
        /// Builds a call with no TAPI object behind it: number from the event, line name from
        /// resources, permanent id 0, type External and monitored-by TEST. It is raised as NewCall
        /// directly, without the CallTypesToHandle filter or CurrentCallList.
        /// </summary>
        public virtual void OnSimulateCall(Object pSender, SimulatedIncomingCall pE)
        {
            Models.Call call = null;

            call = new Models.Call();

            call.CallInfo.CalledNumber = pE.IncomingNumber;
            call.CallInfo.LineName = Resources.SimulatedCallLine;
            call.CallInfo.CallingLinePermanentId = 0;
            call.CallInfo.Type = CallInfo.CallType.External;
            call.CallInfo.MonitoredBy = "TEST";

            if (NewCall != null)
            {
                NewCall(this, new NewCallEventArgs(call));
            }
        }
        #endregion

        #region NewCall

        [MethodImpl(MethodImplOptions.Synchronized)]
        void OnNewCall(object pSender, JulMar.Atapi.NewCallEventArgs pE)
        {
            String origin = String.Empty;

            CallInfo.CallType type;

            // Parses the name of the TAPI origin into CallInfo.CallType; when no member has that
            // name, origin stays empty, and it only feeds the debug line.
            if (Enum.TryParse(pE.Call.CallOrigin.ToString(), out type))
            {
                origin = type.ToString();
            }
            
            DebugHelper.WriteLine("NEW CALL on: " + (pSender as TapiLine).Name + " Origin: " + origin);

            // A call that is still dialing is dropped here; it is not added to CurrentCallList, so
            // a later CallInfoChanged can still announce it.
            if (pE.Call.CallState == CallState.Dialing)
            {
                DebugHelper.WriteLine("Ignore call in dialing state.");
                return;
            }

            WriteTapiCallToDebug(pE.Call);

            // None turns off new-call handling here; OnCallStateChanged and OnCallInfoChanged do
            // not check for it.
            if(CallTypesToHandle == CallInfo.CallType.None)
            {
                return;
            }

            Call call = new Call(pE.Call);

            // The filter compares exact flag combinations. Inbound|Internal drops outgoing calls
            // and External|Outbound drops incoming calls. Any other value, for example Inbound
            // alone or all four flags, lets every call through.
            if (CallTypesToHandle == (CallInfo.CallType.Inbound | CallInfo.CallType.Internal))
            {
                if (call.CallInfo.IsOutgoingCall)
                {
                    DebugHelper.WriteLine("OnNewCall: Ignore outgoing call.");
                    return;
                }
            }

            else if ((CallTypesToHandle == (CallInfo.CallType.External | CallInfo.CallType.Outbound)))
            {
                if (call.CallInfo.IsIncomingCall)
                {
                    DebugHelper.WriteLine("OnNewCall: Ignore incoming call.");
                    return;
                }
                
            }

            DebugHelper.WriteLine("OnNewCall: Create New Call");
            call.Flags.SetCallFlagsFromTapi(pE.Call);
            call.CallInfo.CallingLinePermanentId = pE.Call.Line.PermanentId;

            call.CallInfo.LineName = pE.Call.Line.Name;
            call.CallInfo.MonitoredBy = "TAPI";

            // Redirected or transferred calls start as Ringing; a Connected state below overrides
            // this.
            if (pE.Call.CallReason == CallReasons.Redirect || pE.Call.CallReason == CallReasons.Transfer)
            {
                call.CallInfo.Status = CallInfo.CallStatus.Ringing;
            }

            // A TAPI call already in the list raises nothing, so a repeated NewCall for the same
            // call object is ignored.
            if (CurrentCallList.Contains(pE.Call))
            {
                return;
            }

            CurrentCallList.Add(pE.Call);
            if (pE.Call.CallState == CallState.Connected)
            {
                call.CallInfo.Status = CallInfo.CallStatus.Connected;
            }

            if (NewCall != null)
            {
                DebugHelper.WriteLine("OnNewCall: Send NewCall event");
                NewCall(this, new NewCallEventArgs(call));
            }
        }

        #endregion

        #region Monitoring / AddListener & RemoveListener

        /// <summary>
        /// Handler for a TapiLineAdapter's MonitoringChanged. It attaches or detaches the three
        /// call handlers on the line and keeps LinesToIgnore in step, so the next init pass opens
        /// or skips the line to match. The Changed and AddressChanged handlers stay attached either
        /// way.
        /// </summary>
        public void OnMonitoringChanged(Object pSender, MonitoringChangedEventArgs pE)
        {
            if(pE.MonitoringActive)
            {
                pE.Line.NewCall += OnNewCall;
                pE.Line.CallStateChanged += OnCallStateChanged;
                pE.Line.CallInfoChanged += OnCallInfoChanged;
                if (LinesToIgnore.Contains(pE.Line.Name))
                {
                    LinesToIgnore.Remove(pE.Line.Name);
                }
            }
            else
            {
                pE.Line.NewCall -= OnNewCall;
                pE.Line.CallStateChanged -= OnCallStateChanged;
                pE.Line.CallInfoChanged -= OnCallInfoChanged;
                if (!LinesToIgnore.Contains(pE.Line.Name))
                {
                    LinesToIgnore.Add(pE.Line.Name);
                }
            }
        }
        #endregion

        #region LineChanged

        [MethodImpl(MethodImplOptions.Synchronized)]
        void OnLineChanged(object pSender, LineInfoChangeEventArgs pE)
        {
            DebugHelper.WriteLine((pSender as TapiLine).Name + " has changed state: " + pE.Change);

            // Each change wraps the line in a fresh TapiLineAdapter, separate from the adapters
            // kept in CurrentLines; the TapiLine sender is passed on unchanged.
            Models.Line line = new Models.Line(new TapiLineAdapter(pE.Line));

            if (LineInfoChanged != null)
            {
                LineInfoChanged(pSender, new LineChangedEventArgs(line));
            }
        }

        #endregion

        #region CallStateChanged

        [MethodImpl(MethodImplOptions.Synchronized)]
        void OnCallStateChanged(object pSender, CallStateEventArgs pArgs)
        {
            Boolean IsNewCall;

            Models.Call info = null;

            DebugHelper.WriteLine((pSender as TapiLine).Name + " has changed state: " + pArgs.CallState);

            // Only a current Dialing state is ignored; Dialing as the old state still counts as
            // ringing when the Missed status is chosen below.
            if (pArgs.Call.CallState == CallState.Dialing)
            {
                DebugHelper.WriteLine("Ignore call in dialing state.");
                return;
            }

            WriteTapiCallToDebug(pArgs.Call);

            IsNewCall= true;
            info = new Models.Call(pArgs.Call);

            // Same exact-combination filter as OnNewCall; here a CallTypesToHandle of None is not
            // treated specially.
            if (CallTypesToHandle == (CallInfo.CallType.Inbound | CallInfo.CallType.Internal))
            { // incoming events only
                if (info.CallInfo.IsOutgoingCall)
                {
                    DebugHelper.WriteLine("OnCallStateChanged: Ignore outgoing call.");
                    IsNewCall = false;
                    return;
                }
            }
            else if (CallTypesToHandle == (CallInfo.CallType.External | CallInfo.CallType.Outbound))
            { // outgoing events only
                if (info.CallInfo.IsIncomingCall)
                {
                    DebugHelper.WriteLine("OnCallStateChanged: Ignore incoming call.");
                    IsNewCall = false;
                    return;
                }
            }

            if (IsNewCall)
            {
                info.CallInfo.MonitoredBy = "TAPI";
                info.Flags.SetCallFlagsFromTapi(pArgs.Call);

                // Connected, Conferenced and Accepted map to Connected, except for a
                // ConnectedCallStateEventArgs whose Mode is ActiveHeld, which maps to OnHold.
                if (IsConnected(pArgs.CallState))
                {
                    if (pArgs is ConnectedCallStateEventArgs)
                    {
                        info.CallInfo.Status = (pArgs as ConnectedCallStateEventArgs).Mode == ConnectModes.ActiveHeld
                            ? CallInfo.CallStatus.OnHold
                            : CallInfo.CallStatus.Connected;
                    }
                    else
                    {
                        info.CallInfo.Status = CallInfo.CallStatus.Connected;
                    }
                }
                else if (IsFinished(pArgs.CallState))
                {
                    // An end that follows a ringing-type state counts as missed: Offering then
                    // Disconnected gives Missed, while Connected then Disconnected gives Finished.
                    // Idle and Busy end the call the same way.
                    if(IsRinging(pArgs.OldCallState))
                    {
                        info.CallInfo.Status = CallInfo.CallStatus.Missed;
                    }
                    else
                    {
                        info.CallInfo.Status = CallInfo.CallStatus.Finished;
                    }
                }
                else if(IsRinging(pArgs.CallState))
                {
                    info.CallInfo.Status = CallInfo.CallStatus.Ringing;
                }
                else if(pArgs.CallState == CallState.OnHold)
                {
                    info.CallInfo.Status = CallInfo.CallStatus.OnHold;
                }
                else
                {
                    // Any state not covered by the three helpers or by OnHold raises no event.
                    return;
                }
            }

            // For an outbound call with a non-empty called number, only Disconnected gets through:
            // such a call going Connected raises nothing, while its Disconnected is passed on as
            // Finished or Missed.
            if (pArgs.CallState != CallState.Disconnected)
            {
                if ((pArgs.Call.CallOrigin == CallOrigins.Outbound) && (pArgs.Call.CalledId != String.Empty))
                {
                    return;
                }
            }

            if (CallStateChanged != null)
            {
                CallStateChanged(pSender, new CallStateChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Groups the states that count as an established call.
        /// </summary>
        private Boolean IsConnected(CallState pState)
        {
            if(pState == CallState.Connected)
            {
                return true;
            }
            if(pState == CallState.Conferenced)
            {
                return true;
            }
            if(pState == CallState.Accepted)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers the outbound setup states Ringback, Dialtone and Dialing as well as Offering, so
        /// calls in both directions can end as Missed.
        /// </summary>
        private Boolean IsRinging(CallState pState)
        {
            if (pState == CallState.Ringback)
            {
                return true;
            }
            if (pState == CallState.Dialtone)
            {
                return true;
            }
            if (pState == CallState.Dialing)
            {
                return true;
            }
            if (pState == CallState.Offering)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Groups the states that count as an ended call.
        /// </summary>
        private Boolean IsFinished(CallState pState)
        {
            if (pState == CallState.Idle)
            {
                return true;
            }
            if (pState == CallState.Disconnected)
            {
                return true;
            }
            if (pState == CallState.Busy)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region CallInfoChanged

        [MethodImpl(MethodImplOptions.Synchronized)]
        void OnCallInfoChanged(object pSender, CallInfoChangeEventArgs pE)
        {
            Boolean IsNewCall;

            Models.Call info = null;

            DebugHelper.WriteLine((pSender as TapiLine).Name + " info changed: " + pE.Change);

            if (pE.Call.CallState == CallState.Dialing)
            {
                DebugHelper.WriteLine("Ignore call in dialing state.");
                return;
            }

            WriteTapiCallToDebug(pE.Call);

            IsNewCall= true;
            info = new Models.Call(pE.Call);

            // Same exact-combination direction filter as the other two handlers.
            if (CallTypesToHandle == (CallInfo.CallType.Inbound | CallInfo.CallType.Internal))
            { // incoming events only
                if (info.CallInfo.IsOutgoingCall)
                {
                    DebugHelper.WriteLine("OnCallInfoChanged: Ignore outgoing call.");
                    IsNewCall = false;
                    return;
                }
            }
            else if (CallTypesToHandle == (CallInfo.CallType.External | CallInfo.CallType.Outbound))
            { // outgoing events only
                if (info.CallInfo.IsIncomingCall)
                {
                    DebugHelper.WriteLine("OnCallInfoChanged: Ignore incoming call.");
                    IsNewCall = false;
                    return;
                }
            }

            if(IsNewCall)
            {
                // A change goes on only when the call is past dial tone and has a non-empty
                // CallerId; any other change returns below.
                if (pE.Call.CallState != CallState.Dialtone)
                {
                    if(string.IsNullOrEmpty(pE.Call.CallerId))
                    {
                        IsNewCall = false;
                    }
                    else
                    {
                        IsNewCall = true;
                    }
                }
                else
                {
                    IsNewCall = false;
                }
            }

            if(!IsNewCall)
            {
                return;
            }

            // Idle only takes the call out of CurrentCallList and raises nothing.
            if (pE.Call.CallState == CallState.Idle)
            {
                CurrentCallList.Remove(pE.Call);
                return;
            }

            // A call that now has a connected party and is not yet listed is added and announced
            // as NewCall. When NewCall has no subscribers, execution falls through to the checks
            // below.
            if (pE.Call.ConnectedId != String.Empty)
            {
                if (!CurrentCallList.Contains(pE.Call))
                {
                    CurrentCallList.Add(pE.Call);
                    info.CallInfo.MonitoredBy = "TAPI";
                    info.Flags.SetCallFlagsFromTapi(pE.Call);

                    if (NewCall != null)
                    {
                        NewCall(this, new NewCallEventArgs(info));
                        return;
                    }
                }
                else
                {
                    CurrentCallList.Add(pE.Call);
                }
            }

            // Any state other than Connected is passed on as CallInfoChanged with a freshly built
            // call and no replaced call.
            if (pE.Call.CallState != CallState.Connected)
            {
                var changedCall = new Models.Call(pE.Call);
                changedCall.Flags.SetCallFlagsFromTapi(pE.Call);

                if (CallInfoChanged != null)
                {
                    CallInfoChanged(pSender, new CallInfoChangedEventArgs(changedCall, null));
                }
                return;
            }

            // The condition matches a connected call whose origin is Unknown or Unavailable
            // whenever the connected party differs from the caller or from the called party. Such
            // a call is read as a transfer: replacedCall closes the call to the original party and
            // connectedCall describes the new connected leg.
            if ((pE.Call.ConnectedId != pE.Call.CallerId || pE.Call.ConnectedId != pE.Call.CalledId) &&
                (pE.Call.CallOrigin == CallOrigins.Unknown || pE.Call.CallOrigin == CallOrigins.Unavailable))
            {
                // The redirect branches need a redirecting number that equals the called or the
                // caller number; the matching side is the party reported as replaced.
                if (!string.IsNullOrEmpty(pE.Call.RedirectingId))
                {
                    if(pE.Call.RedirectingId == pE.Call.CalledId)
                    {
                        if(pE.Call.ConnectedId != pE.Call.CalledId)
                        {
                            // replacedCall carries only a Finished status, the number of the party
                            // that dropped out and the line's permanent id.
                            var replacedCall = new Models.Call();
                            replacedCall.CallInfo.Status = CallInfo.CallStatus.Finished;
                            replacedCall.CallInfo.CalledNumber = pE.Call.CalledId;

                            replacedCall.CallInfo.CallingLinePermanentId = pE.Call.Line.PermanentId;
                            var connectedCall = new Models.Call(pE.Call);
                            connectedCall.CallInfo.Status = CallInfo.CallStatus.Connected;
                            connectedCall.CallInfo.CalledNumber = pE.Call.ConnectedId;

                            // A ConnectedId longer than three characters makes the new leg
                            // Outbound, a shorter one Inbound: "201" gives Inbound, "0301234"
                            // gives Outbound.
                            if (connectedCall.CallInfo.CalledNumber.Length > 3)// mask 3digit to call buzzwords
                            {
                                connectedCall.CallInfo.Type = CallInfo.CallType.Outbound;
                            }
                            else
                            {
                                connectedCall.CallInfo.Type = CallInfo.CallType.Inbound;
                            }

                            connectedCall.Flags.SetCallFlagsFromTapi(pE.Call);
                            if (CallInfoChanged != null)
                            {
                                CallInfoChanged(pSender, new CallInfoChangedEventArgs(connectedCall, replacedCall));
                            }
                            return;
                        }
                    }
                    // Mirrors the branch above when the redirect comes from the caller's side,
                    // typing the new leg External or Internal instead.
                    if (pE.Call.RedirectingId == pE.Call.CallerId)
                    {
                        if (pE.Call.ConnectedId != pE.Call.CallerId)
                        {
                            var replacedCall = new Models.Call();
                            replacedCall.CallInfo.Status = CallInfo.CallStatus.Finished;
                            replacedCall.CallInfo.CalledNumber = pE.Call.CallerId;
                            replacedCall.CallInfo.CallingLinePermanentId = pE.Call.Line.PermanentId;

                            var connectedCall = new Models.Call(pE.Call);
                            connectedCall.CallInfo.Status = CallInfo.CallStatus.Connected;
                            connectedCall.CallInfo.CalledNumber = pE.Call.ConnectedId;

                            if (connectedCall.CallInfo.CalledNumber.Length > 3)// mask 3digit to call buzzwords
                            {
                                connectedCall.CallInfo.Type = CallInfo.CallType.External;
                            }
                            else
                            {
                                connectedCall.CallInfo.Type = CallInfo.CallType.Internal;
                            }

                            connectedCall.Flags.SetCallFlagsFromTapi(pE.Call);
                            if (CallInfoChanged != null)
                            {
                                CallInfoChanged(pSender, new CallInfoChangedEventArgs(connectedCall, replacedCall));
                            }
                            return;
                        }
                    }
                }
            }

            // Fallback when no redirect branch returned. An incoming call whose connected party is
            // no longer the caller, or an outgoing call whose connected party is no longer the
            // called number, is reported as a replaced call plus a connected call, and the call
            // type is left as it was. If the connected party still matches, nothing is raised.
            if (info.CallInfo.IsIncomingCall)
            {
                if (pE.Call.ConnectedId != pE.Call.CallerId)
                {
                    var replacedCall = new Models.Call();
                    replacedCall.CallInfo.Status = CallInfo.CallStatus.Finished;
                    replacedCall.CallInfo.CalledNumber = pE.Call.CallerId;

                    replacedCall.CallInfo.CallingLinePermanentId = pE.Call.Line.PermanentId;

                    var connectedCall = new Models.Call(pE.Call);
                    connectedCall.CallInfo.Status = CallInfo.CallStatus.Connected;
                    connectedCall.CallInfo.CalledNumber = pE.Call.ConnectedId;

                    connectedCall.Flags.SetCallFlagsFromTapi(pE.Call);
                    if (CallInfoChanged != null)
                    {
                        CallInfoChanged(pSender, new CallInfoChangedEventArgs(connectedCall, replacedCall));
                    }
                    return;
                }
            }
            else if (info.CallInfo.IsOutgoingCall)
            {
                if (pE.Call.ConnectedId != pE.Call.CalledId)
                {
                    var replacedCall = new Models.Call();
                    replacedCall.CallInfo.Status = CallInfo.CallStatus.Finished;
                    replacedCall.CallInfo.CalledNumber = pE.Call.CalledId;
                    replacedCall.CallInfo.CallingLinePermanentId = pE.Call.Line.PermanentId;

                    var connectedCall = new Models.Call(pE.Call);
                    connectedCall.CallInfo.Status = CallInfo.CallStatus.Connected;
                    connectedCall.CallInfo.CalledNumber = pE.Call.ConnectedId;

                    connectedCall.Flags.SetCallFlagsFromTapi(pE.Call);
                    if (CallInfoChanged != null)
                    {
                        CallInfoChanged(pSender, new CallInfoChangedEventArgs(connectedCall, replacedCall));
                    }
                    return;
                }
            }
        }
        #endregion

        #region Info changed

        /// <summary>
        /// Passes the library's event args on unchanged, with the line as sender.
        /// </summary>
        void LineAddressChanged(Object pSender, AddressInfoChangeEventArgs pE)
        {
            if (AddressChanged != null)
            {
                AddressChanged(pSender, pE);
            }
        }

        

        #endregion

        #region initialization

        /// <summary>
        /// One init pass: raise InitStarted, rebuild the TapiManager, then open and subscribe each
        /// line in turn, tracking failures. It ends by scheduling a retry or by publishing
        /// CurrentLines and raising InitFinished. Being Synchronized, a pass started by a retry
        /// waits until the pass that scheduled it has returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void InitMonitorOnAllLinesBackground()
        {
            if (InitStarted != null)
            {
                InitStarted();
            }

            DebugHelper.WriteLine("TAPI Init Lines started");

            m_IsInitializing = true;
            IsInitialized = false;
            m_FailedLines.Clear();

            // The first SleepOnLineInit delay comes before the manager is reinitialized, and each
            // line waits again below; with 500 ms and 4 lines, one pass sleeps at least 2500 ms.
            Thread.Sleep(SleepOnLineInit);

            // restart tapi manager
            MonitorControl.ReinitializeTapiManager();

            // This failure raises InitFinished(false, null) with no failed-line list and leaves
            // m_MaxRetryCount unchanged.
            if (MonitorControl.TapiManagerInstance == null)
            {
                DebugHelper.WriteLine("TAPI: Could not reinit TapiManager. Init failed.");

                if (InitFinished != null)
                {
                    InitFinished(new InitEventArgs(false, null));
                }
                m_IsInitializing = false;
                return;
            }

            Int32 num = 0;
            Boolean Error = false;

            foreach (TapiLine line in MonitorControl.TapiManagerInstance.Lines)
            {
                Boolean OwnError = false;

                DebugHelper.WriteLine("Initializing line: " + line.Name);

                // Reads the state of the stored init thread; once an abort is requested, the pass
                // returns at once without raising InitFinished.
                if(m_InitTapiLines.ThreadState == System.Threading.ThreadState.AbortRequested)
                {
                    DebugHelper.WriteLine("TAPI Init abort requested");
                    return;
                }

                Thread.Sleep(SleepOnLineInit);

                num++;

                // An invalid or closed line breaks the loop to force a retry while retries remain;
                // once they are used up, the line is recorded as failed and the pass moves on.
                if (!line.IsValid || line.LineHandle.IsClosed)
                {
                    Error = true;
                    DebugHelper.WriteLine(line.Name + " is not valid! LineHandle: IsClosed = " + line.LineHandle.IsClosed);

                    if (m_MaxRetryCount < m_MaxRetries)
                    {
                        DebugHelper.WriteLine("Line is not valid, but retry count is not exceeded yet. Retry: " + m_MaxRetryCount + " Max Retries: " + m_MaxRetries);
                        break;
                    }

                    m_FailedLines.Add(line.Name);
                    continue;
                }

                try
                {
                    // Lines without voice support, or whose capabilities throw, are skipped and do
                    // not count as an error.
                    if (!line.Capabilities.SupportsVoiceCalls)
                    {
                        DebugHelper.WriteLine("No voice calls supported at: " + line.Name);
                        DebugHelper.WriteLine("Skipped ID: " + line.Id);
                        continue;
                    }
                }
                catch (Exception)
                {
                    DebugHelper.WriteLine("Skipped ID: " + line.Id);
                    continue;
                }

                try
                {
                    Boolean IsMonitoringEnabled = !LinesToIgnore.Contains(line.Name);

                    // Looking adapters up by PermanentId keeps one adapter per line in
                    // CurrentLines; a new adapter also gets OnMonitoringChanged attached.
                    TapiLineAdapter currentLine = CurrentLines.Find(l => l.PermanentId == line.PermanentId);

                    if (currentLine == null)
                    { 
                        currentLine = new TapiLineAdapter(line);
                        currentLine.Monitoring = IsMonitoringEnabled;
                        currentLine.MonitoringChanged += OnMonitoringChanged;
                        CurrentLines.Add(currentLine);
                    }
                    else
                    {
                        currentLine.TapiLine = line;
                        currentLine.Monitoring = IsMonitoringEnabled;

                        // Reads the value back from the adapter, so the adapter's own Monitoring
                        // property decides whether the line is skipped.
                        IsMonitoringEnabled = currentLine.Monitoring;
                    }

                    if (!IsMonitoringEnabled)
                    {
                        DebugHelper.WriteLine("Skipped: " + line.Name + " due to configuration settings");
                        continue;
                    }

                    // A line that is already open is closed first, so the Open below starts from a
                    // closed line.
                    if (line.IsOpen)
                    {
                        DebugHelper.WriteLine(num + ": Close()" + line.Name);
                        line.Close();
                    }
                }
                catch (TapiException e)
                {
                    DebugHelper.WriteLine(e.Message);
                    continue;
                }

                try
                {
                    DebugHelper.WriteLine(num + ": Listen on " + line.Name);

                    // Opens with every media mode the line reports, then raises this class's
                    // MonitoringChanged with true for the opened line.
                    line.Open(line.Capabilities.MediaModes);
                    DebugHelper.WriteLine(num + ": Line open" + line.Name);

                    if (MonitoringChanged != null)
                    {
                        MonitoringChanged(this, new MonitoringChangedEventArgs(line, true));
                    }
                }
                catch (TapiException ex)
                {
                    DebugHelper.WriteLine(string.Format("{0}: Line open failed for line: {1}", num, line.Name));
                    DebugHelper.WriteLine(ex);
                    OwnError = true;
                }

                if (!OwnError)
                {
                    try
                    {
                        // Handlers are attached only after a successful Open;
                        // ShutdownMonitorOnAllLines detaches the same five.
                        line.NewCall += OnNewCall;
                        line.Changed += OnLineChanged;

                        line.CallStateChanged += OnCallStateChanged;
                        line.CallInfoChanged += OnCallInfoChanged;

                        line.AddressChanged += LineAddressChanged;
                    }
                    catch (TapiException me)
                    {
                        DebugHelper.WriteLine(num + ": Exception monitoring" + line.Name);
                        DebugHelper.WriteLine(me.Message);
                        OwnError = true;
                    }
                }

                DebugHelper.WriteLine("Error: " + Error + ", this line error: " + OwnError);
                // Error is sticky: once any line fails it stays true for the rest of the pass, and
                // with retries left the loop breaks right after the first failure.
                Error = Error || OwnError;

                if (Error)
                {
                    DebugHelper.WriteLine("An error occured during TAPI initialization.");
                }
                if (OwnError)
                {
                    m_FailedLines.Add(line.Name);
                }

                if (Error && m_MaxRetryCount < m_MaxRetries)
                {
                    break;
                }
            } // foreach (TapiLine line in MonitorControl.TapiManagerInstance.Lines) {

            // Retry
            if (Error)
            {
                DebugHelper.WriteLine("Errors occured during TAPI init.");

                // With m_MaxRetries 10, retries 1 to 10 are scheduled. The pass after the tenth
                // retry finds 10 < 10 false, keeps going past failing lines and reports them.
                if (m_MaxRetryCount < m_MaxRetries)
                {
                    m_MaxRetryCount++;
                    DebugHelper.WriteLine("TAPI init retry " + m_MaxRetryCount);
                    Thread.Sleep(SleepBeforeRetry);

                    // The retry runs on a new thread, and this pass returns without raising
                    // InitFinished or clearing m_IsInitializing, so timer restarts keep being
                    // skipped during the retry sequence.
                    RetryTapiInitialization();
                    return;
                }
            }

            // CurrentLines is published even when some lines failed; InitEventArgs then carries
            // Error as false and the list of failed names.
            CallMonitorManager.Instance.AvailableTapiLines = CurrentLines;

            IsInitialized = !Error;

            if (InitFinished != null)
            {
                InitFinished(new InitEventArgs(!Error, m_FailedLines));
            }
            DebugHelper.WriteLine("TAPI init finished.");
            m_MaxRetryCount = 0;
            m_IsInitializing = false;
        } // InitMonitorOnAllLinesBackground

        #endregion

        /// <summary>
        /// Unlike RestartTapi, this restart does not wait for an init pass or for active calls to
        /// finish.
        /// </summary>
        public void OnTapiRestartUserRequest()
        {
            RetryTapiInitialization();
        }

        /// <summary>
        /// Shutdown and init run on one new STA thread in that order, so the old handlers are
        /// detached and the lines closed before the lines are reopened. This thread is not stored
        /// in m_InitTapiLines.
        /// </summary>
        private void RetryTapiInitialization()
        {
            Thread newThread;
            DebugHelper.WriteLine("Retry TAPI initialization.");

            newThread = new Thread(() =>
            {
                ShutdownMonitorOnAllLines();
                InitMonitorOnAllLinesBackground();
            });

            newThread.SetApartmentState(ApartmentState.STA);
            newThread.Start();
        }

        public void InitMonitorOnAllLines()
        {
            // Returns when lines are already initialized or a pass is running; use
            // OnTapiRestartUserRequest to force a new pass.
            if (IsInitialized)
            {
                return;
            }

            if (m_IsInitializing)
            {
                return;
            }

            // Stored so that ShutdownMonitorOnAllLines can abort it and the pass can check it for
            // an abort request.
            m_InitTapiLines = new Thread(InitMonitorOnAllLinesBackground);
            m_InitTapiLines.SetApartmentState(ApartmentState.STA);
            m_InitTapiLines.Start();
        }

        /// <summary>
        /// Detaches handlers from every line of the current manager and closes open lines, then
        /// empties CurrentLines and the manager's published list. ShutdownStarted and
        /// ShutdownFinished are raised around all of this.
        /// </summary>
        public void ShutdownMonitorOnAllLines()
        {
            if (ShutdownStarted != null)
            {
                ShutdownStarted();
            }

            DebugHelper.WriteLine("TAPI shutdown started.");

            var initInProgress = m_InitTapiLines == null ? false : m_InitTapiLines.IsAlive;
            // A running init pass is aborted before lines are closed, so it does not reopen lines
            // during shutdown.
            if (initInProgress)
            {
                this.m_InitTapiLines.Abort();
            }

            if (MonitorControl.TapiManagerInstance != null)
            {
                    foreach (TapiLine line in MonitorControl.TapiManagerInstance.Lines)
                    {
                        // Each line has its own try, so an exception on one line does not stop the
                        // others from being detached and closed.
                        try
                        {
                            line.NewCall -= OnNewCall;
                            line.Changed -= OnLineChanged;

                        line.CallStateChanged -= OnCallStateChanged;
                            line.CallInfoChanged -= OnCallInfoChanged;

                        line.AddressChanged -= LineAddressChanged;

                        if (line.IsOpen)
                            {
                            DebugHelper.WriteLine("Close() on " + line.Name);
                                line.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.WriteLine(e);
                            Trace.Write(e);
                            Trace.Flush();

                        // ignore error, during shutdown because some lines are in invalid state that may throw exception.
                    }
                }

                DebugHelper.WriteLine("TAPI shutdown");
                // IsInitialized is reset only when a manager exists; without one, only the line
                // lists below are cleared.
                IsInitialized = false;
            }
            // Cleared in every case, so the next init pass creates new adapters for all lines.
            CurrentLines.Clear();
            CallMonitorManager.Instance.AvailableTapiLines = new List<TapiLineAdapter>();
            if (this.ShutdownFinished != null)
            {
                this.ShutdownFinished();
            }

            DebugHelper.WriteLine("TAPI shutdown finished.");
        }
    }
}
