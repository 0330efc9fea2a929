// Stand-in for an NCID caller-ID server (ncidd) and a router's call monitor: a small working server on 127.0.0.1 that
// the tests start and stop. It greets each client as an NCID server does and relays every call that a gateway (a
// client sending gateway lines) or a test announces to every connected client, as NCID lines (CID, OUT, CIDINFO) or as
// router call-monitor lines (RING, CALL, CONNECT, DISCONNECT).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace NcidServer
{
    /// <summary>
    /// An NCID server listening on 127.0.0.1.
    /// </summary>
    public class CallerIdServer
    {
        #region Fields

        /// <summary>
        /// Lines go out byte for byte, one byte a character, as NCID clients read them.
        /// </summary>
        private static readonly Encoding cEncoding = Encoding.GetEncoding("iso-8859-1");

        /// <summary>
        /// A gateway's call line: <c>CALL: ###DATE&lt;mmddhhmm&gt;...CALL&lt;IN|OUT&gt;...LINE&lt;id&gt;...NMBR&lt;number&gt;...NAME&lt;name&gt;+++</c>.
        /// </summary>
        private static readonly Regex cGatewayCall = new Regex(
            @"^CALL:\s*###DATE(?'month'\d\d)(?'day'\d\d)(?'hour'\d\d)(?'minute'\d\d)\.\.\.CALL(?'type'IN|OUT)\.\.\.LINE(?'line'.*?)\.\.\.NMBR(?'number'.*?)\.\.\.NAME(?'name'.*?)\+\+\+",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// A router call-monitor line, relayed as it is.
        /// </summary>
        private static readonly Regex cRouterLine = new Regex(
            @"^\d\d\.\d\d\.\d\d \d\d:\d\d:\d\d;(RING|CALL|CONNECT|DISCONNECT);",
            RegexOptions.IgnoreCase);

        private readonly object m_Lock = new object();
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();
        private TcpListener m_Listener;
        private Thread m_AcceptThread;

        #endregion

        #region Properties

        /// <summary>
        /// The port the server listens on, once started.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// The number of connected clients.
        /// </summary>
        public int ClientCount
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Clients.Count;
                }
            }
        }

        #endregion

        #region Start and stop

        /// <summary>
        /// Starts listening on 127.0.0.1 at the given port; 0 picks a free port (see Port).
        /// </summary>
        public void Start(int pPort = 0)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, pPort);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_AcceptThread = new Thread(AcceptClients) { IsBackground = true, Name = "NcidServer accept" };
            m_AcceptThread.Start();
        }

        /// <summary>
        /// Stops listening and closes every client connection.
        /// </summary>
        public void Stop()
        {
            if (m_Listener == null)
            {
                return;
            }
            m_Listener.Stop();
            m_AcceptThread.Join();
            m_Listener = null;

            lock (m_Lock)
            {
                foreach (TcpClient client in m_Clients)
                {
                    client.Close();
                }
                m_Clients.Clear();
            }
        }

        #endregion

        #region Announcements

        /// <summary>
        /// Announces a call on an NCID line: an incoming call goes out as a CID line, an outgoing one as an OUT line.
        /// </summary>
        public void AnnounceCall(DateTime pTime, string pLineId, string pNumber, string pName, bool pOutgoing)
        {
            // The date goes out day first (ddmmyyyy), as an NCID server set to the European date type sends it.
            Send(string.Format(CultureInfo.InvariantCulture, "{0}: *DATE*{1:ddMMyyyy}*TIME*{1:HHmm}*LINE*{2}*NMBR*{3}*MESG*NONE*NAME*{4}*",
                pOutgoing ? "OUT" : "CID", pTime, pLineId, pNumber, pName));
        }

        /// <summary>
        /// Announces the ring count of a call on a line: a count above 0 while it rings, 0 or less when it stopped.
        /// </summary>
        public void AnnounceRingCount(DateTime pTime, string pLineId, int pRingCount)
        {
            Send(string.Format(CultureInfo.InvariantCulture, "CIDINFO: *LINE*{0}*RING*{1}*TIME*{2:HH:mm:ss}*",
                pLineId, pRingCount, pTime));
        }

        /// <summary>
        /// Announces an incoming call as the router's call monitor does.
        /// </summary>
        public void AnnounceRouterRing(DateTime pTime, int pConnectionId, string pCallerNumber, string pOwnNumber, string pPort)
        {
            Send(RouterDate(pTime) + string.Format(CultureInfo.InvariantCulture, "RING;{0};{1};{2};{3};",
                pConnectionId, pCallerNumber, pOwnNumber, pPort));
        }

        /// <summary>
        /// Announces an outgoing call from an extension as the router's call monitor does.
        /// </summary>
        public void AnnounceRouterCall(DateTime pTime, int pConnectionId, int pExtension, string pOwnNumber, string pCalledNumber, string pPort)
        {
            Send(RouterDate(pTime) + string.Format(CultureInfo.InvariantCulture, "CALL;{0};{1};{2};{3};{4};",
                pConnectionId, pExtension, pOwnNumber, pCalledNumber, pPort));
        }

        /// <summary>
        /// Announces that a call was answered at an extension, as the router's call monitor does.
        /// </summary>
        public void AnnounceRouterConnect(DateTime pTime, int pConnectionId, int pExtension, string pNumber)
        {
            Send(RouterDate(pTime) + string.Format(CultureInfo.InvariantCulture, "CONNECT;{0};{1};{2};",
                pConnectionId, pExtension, pNumber));
        }

        /// <summary>
        /// Announces the end of a call and its duration in seconds, as the router's call monitor does.
        /// </summary>
        public void AnnounceRouterDisconnect(DateTime pTime, int pConnectionId, int pDurationSeconds)
        {
            Send(RouterDate(pTime) + string.Format(CultureInfo.InvariantCulture, "DISCONNECT;{0};{1};",
                pConnectionId, pDurationSeconds));
        }

        #endregion

        #region Clients

        /// <summary>
        /// Accepts clients until the listener stops; each is greeted and then read for gateway lines.
        /// </summary>
        private void AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                lock (m_Lock)
                {
                    // The greeting and the end of start-up go out before any relayed line.
                    Write(client, "200 NCID Server: NcidServer (stand-in)");
                    Write(client, "300 End of connection startup");
                    m_Clients.Add(client);
                }
                new Thread(() => ReadGateway(client)) { IsBackground = true, Name = "NcidServer client" }.Start();
            }
        }

        /// <summary>
        /// Reads what a client sends: a gateway's call lines and router call-monitor lines are relayed to every client;
        /// anything else is ignored. Ends when the client disconnects.
        /// </summary>
        private void ReadGateway(TcpClient pClient)
        {
            try
            {
                using (var reader = new StreamReader(pClient.GetStream(), cEncoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Match call = cGatewayCall.Match(line);
                        if (call.Success)
                        {
                            var now = DateTime.Now;
                            var time = new DateTime(now.Year,
                                int.Parse(call.Groups["month"].Value), int.Parse(call.Groups["day"].Value),
                                int.Parse(call.Groups["hour"].Value), int.Parse(call.Groups["minute"].Value), 0);
                            AnnounceCall(time, call.Groups["line"].Value, call.Groups["number"].Value, call.Groups["name"].Value,
                                call.Groups["type"].Value.Equals("OUT", StringComparison.OrdinalIgnoreCase));
                        }
                        else if (cRouterLine.IsMatch(line))
                        {
                            Send(line);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
                // A gateway date that is no date ends that gateway's connection.
            }
            lock (m_Lock)
            {
                m_Clients.Remove(pClient);
            }
            pClient.Close();
        }

        /// <summary>
        /// Sends a line to every connected client; a client that cannot be written to is dropped.
        /// </summary>
        private void Send(string pLine)
        {
            lock (m_Lock)
            {
                foreach (TcpClient client in m_Clients.ToArray())
                {
                    if (!Write(client, pLine))
                    {
                        m_Clients.Remove(client);
                        client.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one line, ended by CR LF, to the client; false when the connection is gone.
        /// </summary>
        private static bool Write(TcpClient pClient, string pLine)
        {
            try
            {
                byte[] bytes = cEncoding.GetBytes(pLine + "\r\n");
                pClient.GetStream().Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// The router's date prefix: dd.MM.yy HH:mm:ss;
        /// </summary>
        private static string RouterDate(DateTime pTime)
        {
            return pTime.ToString("dd.MM.yy HH:mm:ss;", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
