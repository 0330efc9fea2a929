using System;
using CallMonitorControl.CallPluginLookup;
using JulMar.Atapi;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.Models;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The lookup from TAPI caller data: the name that the telephony line reports for a call becomes
    /// the caller's name, through the simulated TAPI device.
    /// </summary>
    public class TapiLookupTests : IDisposable
    {
        #region Fields

        /// <summary>
        /// Permanent id of the simulated line, the same 7 that TestData.NewCall puts into
        /// CallingLinePermanentId.
        /// </summary>
        private const int cLineId = 7;

        private readonly TapiLine m_Line;

        #endregion

        #region Set-up

        public TapiLookupTests()
        {
            ProgramEnvironment.Prepare();
            TapiSimulator.Reset();
            TapiSimulator.AddLine(cLineId, "Line 1", "5551234");

            // The TAPI manager of the monitor, with the line opened as the TAPI wrapper opens it.
            MonitorControl.InitTapiManager();
            m_Line = MonitorControl.TapiManagerInstance.GetLineByPermanentId(cLineId);
            // The line is opened with all media modes its capabilities list, before any ring or
            // MakeCall in the tests.
            m_Line.Open(m_Line.Capabilities.MediaModes);
        }

        public void Dispose()
        {
            MonitorControl.ShutdownTapiManager();
            TapiSimulator.Reset();
        }

        /// <summary>
        /// The call as the TAPI wrapper reports a new call on the line (TAPICallWrapper.OnNewCall).
        /// </summary>
        private static Call CallOfTheWrapper(TapiCall pTapiCall)
        {
            var call = new Call(pTapiCall);
            // Line id, line name and the "TAPI" source are copied as the wrapper does; the last
            // test shows the lookup sets no name when MonitoredBy holds another value.
            call.CallInfo.CallingLinePermanentId = pTapiCall.Line.PermanentId;
            call.CallInfo.LineName = pTapiCall.Line.Name;
            call.CallInfo.MonitoredBy = "TAPI";
            return call;
        }

        #endregion

        #region Job

        [Fact]
        public void CallerNameReportedByTheLineInLastCommaFirstFormBecomesTheCallersName()
        {
            TapiCall ringing = TapiSimulator.Ring(cLineId, "0301234567", "Muster, Max");
            Call call = CallOfTheWrapper(ringing);
            var lookup = new LookupInternalTapi { Active = true, Priority = 3 };

            // False means the chain continues after the name is set.
            bool endsChain = lookup.ReverseLookup(call);

            Assert.False(endsChain);
            // "Muster, Max" splits at the comma: the part before it becomes the last name, and the
            // part after it, without the space, the first name.
            Assert.Equal("Muster", call.ContactModel.LastName);
            Assert.Equal("Max", call.ContactModel.FirstName);
        }

        #endregion

        #region Rules

        [Fact]
        public void NameWithoutCommaBecomesTheLastName()
        {
            Call call = CallOfTheWrapper(TapiSimulator.Ring(cLineId, "0301234567", "Muster GmbH"));

            new LookupInternalTapi().ReverseLookup(call);

            Assert.Equal("Muster GmbH", call.ContactModel.LastName);
            // Without a comma nothing is split off, so FirstName stays null.
            Assert.Null(call.ContactModel.FirstName);
        }

        [Fact]
        public void OutgoingCallTakesTheNameOfTheCalledParty()
        {
            TapiCall outgoing = m_Line.Addresses[0].MakeCall("0301234567");
            // For an outgoing call the name comes from the called-id info set here, not from a
            // caller id.
            TapiSimulator.SetInfo(outgoing, CallInfoChangeTypes.CalledId, "0301234567", "Beispiel, Anna");
            Call call = CallOfTheWrapper(outgoing);

            new LookupInternalTapi().ReverseLookup(call);

            Assert.True(call.CallInfo.IsOutgoingCall);
            Assert.Equal("Beispiel", call.ContactModel.LastName);
            Assert.Equal("Anna", call.ContactModel.FirstName);
        }

        [Fact]
        public void OutgoingCallFromAnAddressThatReportsNoNumberIsOutgoing()
        {
            TapiSimulator.AddLine(8, "Line 2", string.Empty);
            var manager = new TapiManager("Test");
            manager.Initialize();
            TapiLine line = manager.GetLineByPermanentId(8);
            line.Open(line.Capabilities.MediaModes);

            Call call = CallOfTheWrapper(line.Addresses[0].MakeCall("0301234567"));
            // The manager is shut down before the assertion, so the outgoing direction is read
            // from the Call after the TAPI session ends.
            manager.Shutdown();

            Assert.True(call.CallInfo.IsOutgoingCall);
        }

        [Fact]
        public void CallNotMonitoredByTapiOrNoLongerOnTheLineGetsNoName()
        {
            TapiCall ringing = TapiSimulator.Ring(cLineId, "0301234567", "Muster, Max");
            Call fromNcid = CallOfTheWrapper(ringing);
            fromNcid.CallInfo.MonitoredBy = "NCID";
            TapiCall hungUp = TapiSimulator.Ring(cLineId, "0897654321", "Beispiel, Anna");
            Call gone = CallOfTheWrapper(hungUp);
            // Hung up after wrapping, so the Call still refers to a TAPI call that is no longer on
            // the line.
            TapiSimulator.Hangup(hungUp);

            // Both lookups return false and leave the last name null: no name is set for a call
            // from another monitor or for one already gone.
            Assert.False(new LookupInternalTapi().ReverseLookup(fromNcid));
            Assert.False(new LookupInternalTapi().ReverseLookup(gone));

            Assert.Null(fromNcid.ContactModel.LastName);
            Assert.Null(gone.ContactModel.LastName);
        }

        #endregion
    }
}
