/*
 * Carries a text message as event data, set once at construction.
 */
using System;

namespace Jam.UI.Diagnostics
{
	public class MessageEventArgs : EventArgs
	{
		public string Message { get; private set; }

		public MessageEventArgs(string pMessage)
		{
			Message = pMessage;
		}
	}
}
