/*
 * Opens a TCP connection that gives up after the given number of milliseconds and returns the
 * connected client, which the caller then owns and must close.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class TcpHelper
    {
        /// <summary>
        /// Connects TcpClient on IPEndPoint with TimeOut.
        /// </summary>
        public static TcpClient Connect(IPEndPoint pRemoteEndPoint, int pTimeoutMSec)
        {
            TcpClient aTcpClient = null;
            IAsyncResult aIAsyncResult = null;

            //Begin Connecting.
            aTcpClient = new TcpClient();
            aIAsyncResult = aTcpClient.BeginConnect(pRemoteEndPoint.Address, pRemoteEndPoint.Port, null, null);

            // Waiting Until Connection successful OR TimeOut
            if (aIAsyncResult.AsyncWaitHandle.WaitOne(pTimeoutMSec, false))
            {
                try
                {
                    // EndConnect rethrows any error from the asynchronous attempt, such as a
                    // refused connection; the client is closed before the exception moves on.
                    aTcpClient.EndConnect(aIAsyncResult);
                    return aTcpClient;
                }
                catch
                {
                    aTcpClient.Close();
                    throw;
                }
            }
            else
            {
                // On timeout the pending attempt is abandoned by closing the client.
                aTcpClient.Close();
                throw new TimeoutException("TimeOut Exception");
            }
        }
    }
}
