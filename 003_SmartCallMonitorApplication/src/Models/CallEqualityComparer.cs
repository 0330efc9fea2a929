using System.Collections.Generic;

namespace SmartCallMonitorApplication.Models
{
    /// <summary>
    /// Compares calls of the history the way Call.Equals does: the same called number, the same
    /// calling line and the same start time.
    /// </summary>
    public class CallEqualityComparer : IEqualityComparer<Call>
    {
        #region IEqualityComparer<Call> Members

        /// <summary>
        /// True when both calls have the same called number, calling line id and start time ticks.
        /// Both calls and their CallInfo must be non-null.
        /// </summary>
        public bool Equals(Call pFirst, Call pSecond)
        {
            return (pFirst.CallInfo.CalledNumber == pSecond.CallInfo.CalledNumber) &&
                   (pFirst.CallInfo.CallingLinePermanentId == pSecond.CallInfo.CallingLinePermanentId) &&
                   (pFirst.CallInfo.StartTime.Ticks == pSecond.CallInfo.StartTime.Ticks);
        }

        /// <summary>
        /// Built from the three values Equals compares, so equal calls get the same hash.
        /// </summary>
        public int GetHashCode(Call pCall)
        {
            return EqualityComparer<string>.Default.GetHashCode(pCall.CallInfo.CalledNumber)
                   ^ pCall.CallInfo.CallingLinePermanentId
                   ^ pCall.CallInfo.StartTime.Ticks.GetHashCode();
        }

        #endregion
    }
}
