/*
 * The tests drive NCIDCallWrapper in two ways: through a local CallerIdServer over TCP, or by
 * feeding single protocol lines to ParseTestLine. The constructor routes the wrapper's events into
 * blocking collections, and Next waits a bounded time for each item, so assertions keep the order
 * in which events arrive from the wrapper's own threads. StartMonitoring copies settings onto the
 * wrapper and blocks until the server counts it as a client. xUnit builds a new instance per test,
 * and Dispose shuts down the monitor and stops the server after each one.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NcidServer;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.Models;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// NCID and router call monitoring: calls that the NCID server replacement announces reach the
    /// NCID wrapper as new calls and state changes.
    /// </summary>
    public class NcidMonitoringTests : IDisposable
    {
        #region Fields

        /// <summary>
        /// This single bound covers both waiting for the client connection and waiting for each
        /// event, so a missing event fails after ten seconds instead of hanging.
        /// </summary>
        private static readonly TimeSpan cWait = TimeSpan.FromSeconds(10);

        private readonly CallerIdServer m_Server = new CallerIdServer();
        /// <summary>
        /// Starting inactive lets StartMonitoring's Active == false check start the wrapper exactly
        /// once.
        /// </summary>
        private readonly NCIDCallWrapper m_Wrapper = new NCIDCallWrapper { Active = false };
        private readonly BlockingCollection<Call> m_NewCalls = new BlockingCollection<Call>();
        private readonly BlockingCollection<Call> m_StateChanges = new BlockingCollection<Call>();
        private readonly BlockingCollection<InitEventArgs> m_InitResults = new BlockingCollection<InitEventArgs>();

        #endregion

        #region Set-up

        public NcidMonitoringTests()
        {
            ProgramEnvironment.Prepare();

            // MonitorControl listens to these events of its NCID wrapper (NewCall, PastCall and
            // CallStateChanged), CallMonitorManager to InitFinished.
            m_Wrapper.NewCall += (pSender, pArgs) => m_NewCalls.Add(pArgs.Call);
            // The empty handler is still a PastCall listener; the log-line test shows that CIDLOG
            // lines raise a state change only on a wrapper that has one.
            m_Wrapper.PastCall += (pSender, pArgs) => { };
            m_Wrapper.CallStateChanged += (pSender, pArgs) => m_StateChanges.Add(pArgs.Call);
            m_Wrapper.InitFinished += pArgs => m_InitResults.Add(pArgs);
        }

        public void Dispose()
        {
            m_Wrapper.ShutdownMonitorOnAllLines();
            m_Server.Stop();
        }

        /// <summary>
        /// Applies the NCID settings to the wrapper and starts it, as
        /// SettingsManager.UpdateNcidMonitorSettings does, then waits until the server has the
        /// wrapper as its client.
        /// </summary>
        private void StartMonitoring(int pPort)
        {
            var settings = new NcidMonitorPlugInSettingModel
            {
                NcidServerIpAddress = "127.0.0.1",
                NcidServerPort = pPort,
                NcidTimeoutTime = 2000,
                IsPlugInSettingActivated = true
            };

            // The setting values are cast to int; a timeout of 2000 here is in milliseconds.
            m_Wrapper.Timeout = (int)settings.NcidTimeoutTime;
            m_Wrapper.NcidServer = settings.NcidServerIpAddress;
            m_Wrapper.NcidPort = (int)settings.NcidServerPort;
            // The monitor starts only if the wrapper is inactive and the setting is activated, and
            // Active is set only after InitMonitorOnAllLines returns.
            if (m_Wrapper.Active == false && settings.IsPlugInSettingActivated)
            {
                m_Wrapper.InitMonitorOnAllLines();
                m_Wrapper.Active = true;
            }

            DateTime until = DateTime.Now + cWait;
            // Polls every 20 ms until the server sees a client or the wait runs out.
            while (m_Server.ClientCount == 0 && DateTime.Now < until)
            {
                Thread.Sleep(20);
            }
            // Exactly one client: a second connection from the wrapper would also fail here.
            Assert.Equal(1, m_Server.ClientCount);
        }

        private static T Next<T>(BlockingCollection<T> pEvents)
        {
            T item;
            // TryTake returns false when the wait expires, and the assertion message then states
            // the wait.
            Assert.True(pEvents.TryTake(out item, cWait), "no event within " + cWait);
            return item;
        }

        #endregion

        #region Job

        [Fact]
        public void RouterCallAnnouncedByTheServerReachesTheWrapperAsNewCallAndEndsWithItsDisconnect()
        {
            m_Server.Start();
            StartMonitoring(m_Server.Port);
            var ringTime = new DateTime(2024, 3, 5, 14, 7, 9);

            // Ring and disconnect share id 3; the new call takes the ring's time, number and id,
            // and the disconnect's state change carries the same id with Finished.
            m_Server.AnnounceRouterRing(ringTime, 3, "0301234567", "5551234", "SIP0");
            m_Server.AnnounceRouterDisconnect(ringTime.AddSeconds(20), 3, 0);

            Call call = Next(m_NewCalls);
            Assert.Equal("0301234567", call.CallInfo.CalledNumber);
            Assert.Equal(ringTime, call.CallInfo.StartTime);
            Assert.Equal(3, call.CallInfo.Id);
            Assert.Equal(CallInfo.CallStatus.Ringing, call.CallInfo.Status);
            Assert.Equal(CallInfo.CallDirection.Incoming, call.CallInfo.Direction);
            Assert.Equal(CallInfo.CallType.External, call.CallInfo.Type);
            Assert.Equal("NCID", call.CallInfo.MonitoredBy);

            Call end = Next(m_StateChanges);
            Assert.Equal(3, end.CallInfo.Id);
            Assert.Equal(CallInfo.CallStatus.Finished, end.CallInfo.Status);
        }

        [Fact]
        public void NcidCallAnnouncedByTheServerReachesTheWrapperAndARingCountOfZeroReportsItMissed()
        {
            m_Server.Start();
            StartMonitoring(m_Server.Port);
            var ringTime = new DateTime(2024, 3, 5, 14, 7, 0);

            // The ring count of 0 arrives 30 seconds after the call and yields Missed; that event
            // carries its own line "1", not the call's "POTS".
            m_Server.AnnounceCall(ringTime, "POTS", "0301234567", "MAX MUSTER", false);
            m_Server.AnnounceRingCount(ringTime.AddSeconds(30), "1", 0);

            Call call = Next(m_NewCalls);
            Assert.Equal("0301234567", call.CallInfo.CalledNumber);
            Assert.Equal("POTS", call.CallInfo.LineName);
            Assert.Equal(ringTime, call.CallInfo.StartTime);
            Assert.Equal(CallInfo.CallStatus.Ringing, call.CallInfo.Status);
            Assert.Equal(CallInfo.CallType.External, call.CallInfo.Type);

            Call missed = Next(m_StateChanges);
            Assert.Equal(CallInfo.CallStatus.Missed, missed.CallInfo.Status);
            Assert.Equal("1", missed.CallInfo.LineName);
        }

        #endregion

        #region Start-up

        [Fact]
        public void ConnectionThatStaysQuietForFourSecondsIsReportedAsSuccessfulStart()
        {
            m_Server.Start();
            // The stopwatch starts before connecting, so success counts as reported no sooner than
            // four seconds after the connection began.
            Stopwatch clock = Stopwatch.StartNew();
            StartMonitoring(m_Server.Port);

            InitEventArgs result = Next(m_InitResults);

            Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(4), "success after " + clock.Elapsed);
            Assert.True(result.Success);
            Assert.True(m_Wrapper.IsInitialized);
        }

        [Fact]
        public void ServerThatDoesNotAnswerMakesTheStartFailAndDeactivatesTheWrapper()
        {
            // Port 0 makes the system choose a free port; stopping the listener at once leaves a
            // port nothing listens on, so connecting to it fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Active is set to true first so the test can see the failed start switch it off
            // again.
            m_Wrapper.Active = true;
            m_Wrapper.NcidServer = "127.0.0.1";
            m_Wrapper.NcidPort = closedPort;
            m_Wrapper.Timeout = 2000;

            m_Wrapper.InitMonitorOnAllLines();

            InitEventArgs result = Next(m_InitResults);
            Assert.False(result.Success);
            Assert.False(m_Wrapper.Active);
        }

        [Fact]
        public void ServerMessageLineMarksTheStartAsFailed()
        {
            // A MSG line alone marks the start as failed, with no server involved.
            m_Wrapper.ParseTestLine("MSG: Caller ID is not available\r");

            Assert.False(Next(m_InitResults).Success);
        }

        #endregion

        #region Line rules

        [Fact]
        public void RouterOutgoingCallIsOutboundUnlessTheNumberHasAtMostThreeDigits()
        {
            // Both lines are CALL lines: "0301234567" becomes Outbound, while "22", with at most
            // three digits, becomes Inbound; both are Outgoing.
            m_Wrapper.ParseTestLine("05.03.24 14:07:09;CALL;4;10;5551234;0301234567;SIP0;\r");
            m_Wrapper.ParseTestLine("05.03.24 14:09:09;CALL;5;10;5551234;22;SIP0;\r");

            Call external = Next(m_NewCalls);
            Assert.Equal(CallInfo.CallType.Outbound, external.CallInfo.Type);
            Assert.Equal(CallInfo.CallDirection.Outgoing, external.CallInfo.Direction);
            Assert.Equal("0301234567", external.CallInfo.CalledNumber);
            Assert.Equal(4, external.CallInfo.Id);

            Call internalCall = Next(m_NewCalls);
            Assert.Equal(CallInfo.CallType.Inbound, internalCall.CallInfo.Type);
            Assert.Equal(CallInfo.CallDirection.Outgoing, internalCall.CallInfo.Direction);
        }

        [Fact]
        public void RouterRingFromAShortNumberIsInternal()
        {
            // This RING line is classed Internal, unlike the server-announced ring in the first
            // test, which comes out External.
            m_Wrapper.ParseTestLine("05.03.24 14:07:09;RING;6;21;5551234;SIP0;\r");

            Assert.Equal(CallInfo.CallType.Internal, Next(m_NewCalls).CallInfo.Type);
        }

        [Fact]
        public void RouterConnectReportsTheCallConnectedWithTheConnectedNumber()
        {
            // A CONNECT line raises a state change, not a new call, with status Connected, the
            // line's id 3 and the number from the line.
            m_Wrapper.ParseTestLine("05.03.24 14:07:15;CONNECT;3;10;0301234567;\r");

            Call connected = Next(m_StateChanges);
            Assert.Equal(CallInfo.CallStatus.Connected, connected.CallInfo.Status);
            Assert.Equal(3, connected.CallInfo.Id);
            Assert.Equal("0301234567", connected.CallInfo.CalledNumber);
        }

        [Fact]
        public void NcidOutgoingCallIsANewOutboundCall()
        {
            // An OUT line raises a new Outbound call whose status starts as Ringing.
            m_Wrapper.ParseTestLine("OUT: *DATE*05032024*TIME*1407*LINE*POTS*NMBR*0301234567*MESG*NONE*NAME*NO NAME*\r");

            Call call = Next(m_NewCalls);
            Assert.Equal(CallInfo.CallType.Outbound, call.CallInfo.Type);
            Assert.Equal(CallInfo.CallStatus.Ringing, call.CallInfo.Status);
        }

        [Fact]
        public void NcidLogLineReportsAFinishedCallOnlyToAWrapperWithPastCallListeners()
        {
            const string cLogLine = "CIDLOG: *DATE*05032024*TIME*1407*LINE*POTS*NMBR*0301234567*MESG*NONE*NAME*MAX MUSTER*\r";
            // This wrapper has no PastCall listener, so the same log line must raise nothing on
            // it.
            var quietWrapper = new NCIDCallWrapper();
            var quietChanges = new BlockingCollection<Call>();
            quietWrapper.CallStateChanged += (pSender, pArgs) => quietChanges.Add(pArgs.Call);

            quietWrapper.ParseTestLine(cLogLine);
            m_Wrapper.ParseTestLine(cLogLine);

            // The wrapper with a PastCall listener reports the logged call as Finished through
            // CallStateChanged only, never as a new call.
            Assert.Empty(quietChanges);
            Call finished = Next(m_StateChanges);
            Assert.Equal(CallInfo.CallStatus.Finished, finished.CallInfo.Status);
            Assert.Equal("0301234567", finished.CallInfo.CalledNumber);
            Assert.Empty(m_NewCalls);
        }

        [Fact]
        public void RingCountAboveZeroReportsRinging()
        {
            // A ring count of 2, above zero, yields Ringing for line "1".
            m_Wrapper.ParseTestLine("CIDINFO: *LINE*1*RING*2*TIME*14:07:30*\r");

            Call ringing = Next(m_StateChanges);
            Assert.Equal(CallInfo.CallStatus.Ringing, ringing.CallInfo.Status);
            Assert.Equal("1", ringing.CallInfo.LineName);
        }

        [Fact]
        public void DatedRouterLineOfAnotherKindAndServerGreetingsRaiseNothing()
        {
            // An unknown dated kind, the 200 greeting, a LOG comment and the 300 end-of-startup
            // line raise no call event and no start result.
            m_Wrapper.ParseTestLine("05.03.24 14:07:09;OTHER;3;0301234567;\r");
            m_Wrapper.ParseTestLine("200 NCID Server: ncidd 1.11\r");
            m_Wrapper.ParseTestLine("LOG: # start of call log\r");
            m_Wrapper.ParseTestLine("300 End of connection startup\r");

            Assert.Empty(m_NewCalls);
            Assert.Empty(m_StateChanges);
            Assert.Empty(m_InitResults);
        }

        #endregion
    }
}
