using System;
using System.Threading;
using SmartCallMonitorApplication.Models;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The connected-time timer of a call: while the call is connected its duration is updated about
    /// once a second.
    /// </summary>
    public class CallDurationTests
    {
        #region Rules

        [Fact]
        public void DurationKeepsUpdatingWhenTheCallIsConnectedAgainAfterHold()
        {
            Call call = TestData.NewCall("0301234567", DateTime.Now);
            int updates = 0;
            call.DurationUpdated += () => Interlocked.Increment(ref updates);

            call.StartDurationUpdate();
            call.EndDurationUpdate();
            call.StartDurationUpdate();
            Thread.Sleep(3500);
            call.EndDurationUpdate();

            Assert.True(updates >= 2);
        }

        #endregion
    }
}
