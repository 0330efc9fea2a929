/*
 * Treats two calls as the same current call when their call info matches on both calling line
 * permanent id and id.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.Models
{
	public class CurrentCallEqualityComparer : IEqualityComparer<Call>
	{
		#region IEqualityComparer<Call> Members

		public bool Equals(Call call1, Call call2)
		{
			return ((call1.CallInfo.CallingLinePermanentId == call2.CallInfo.CallingLinePermanentId) &&
						 (call1.CallInfo.Id == call2.CallInfo.Id));
		}

		public int GetHashCode(Call pCall)
		{
			// Hashes the same two fields that Equals compares, so calls judged equal always get
			// equal hash codes.
			return (pCall.CallInfo.Id + pCall.CallInfo.CallingLinePermanentId).GetHashCode();
		}
		#endregion
	}
}
