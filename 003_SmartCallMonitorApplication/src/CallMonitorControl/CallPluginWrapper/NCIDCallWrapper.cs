/*
 * Connects over TCP to an NCID caller-ID server, reads its text output line by line on a
 * background thread, and turns recognised lines into Call objects raised through NewCall and
 * CallStateChanged. InitMonitorOnAllLines drives startup. OpenConnection uses the configured
 * NcidServer or probes network gateways through FindNcidServer, and a reader thread then feeds
 * each received line to ParseNcidLine. The init outcome reaches InitFinished from three places
 * that share the m_InitFinished flag: a failed connection, an NCID MSG line, or CheckInitStatus
 * reporting success on a one-second timer once about four seconds pass without a failure.
 * ShutdownMonitorOnAllLines closes the stream and socket and stops the reader thread, and
 * ParseTestLine pushes a line through the same parser without a socket.
 */
namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper
{
    using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
    using SmartCallMonitorApplication.CallMonitorControl.Helper;
    using SmartCallMonitorApplication.Core.ApplicationEventArgs;
    using SmartCallMonitorApplication.Core.Helper;
    using SmartCallMonitorApplication.Properties;
    using System;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// NCIDCallWrapper.
    /// </summary>
    public class NCIDCallWrapper : CallPluginWrapper, ICallPluginWrapper
    {
        /// <summary>
        /// Gets the ncid port.
        /// </summary>
        /// <value>
        /// The ncid port.
        /// </value>
        public int NcidPort { get; set; }

        /// <summary>
        /// Gets the ncid server.
        /// </summary>
        /// <value>
        /// The ncid server.
        /// </value>
        public string NcidServer { get; set; }

        /// <summary>
        /// Gets the timeout.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        public int Timeout { get; set; }

        /// <summary>
        /// Fired when a new call of any type is detected.
        /// </summary>
        public event EventHandler<NewCallEventArgs> NewCall;

        /// <summary>
        /// Fired when a historical call of any type is detected.
        /// </summary>
        public event EventHandler<NewCallEventArgs> PastCall;

        /// <summary>
        /// Fired when the status of the call changes.
        /// </summary>
        public event EventHandler<CallStateChangedEventArgs> CallStateChanged;

        /// <summary>
        /// Fired when the init of the plugin has begun.
        /// </summary>
        public event Action InitStarted;

        /// <summary>
        /// Fired when the init of the plugin is finished.
        /// </summary>
        public event Action<InitEventArgs> InitFinished;

        /// <summary>
        /// Fired when the shutdown of the plugin has begun.
        /// </summary>
        public event Action ShutdownStarted;

        /// <summary>
        /// Fired when the shutdown of the plugin is finished.
        /// </summary>
        public event Action ShutdownFinished;

        #region Testing methods

        /// <summary>
        /// Finds the ncid server.
        /// </summary>
        /// <returns></returns>
        public string FindNcidServer()
        {
            // Probes every gateway of every network interface in enumeration order and returns the
            // first that accepts a TCP connection on NcidPort within Timeout, as an address
            // string; interfaces without gateways add nothing to the search.
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (GatewayIPAddressInformation gateway in
                    networkInterface.GetIPProperties().GatewayAddresses)
                {
                    // A failed connect or other error on one gateway is logged, and the loop goes
                    // on to the next gateway instead of ending the search.
                    try
                    {
                        TcpClient tcpClient = new TcpClient();
                        tcpClient = TcpHelper.Connect(new IPEndPoint(gateway.Address, this.NcidPort), this.Timeout);

                        // The connection only proves the port is open, so it is closed at once;
                        // OpenConnection later opens its own long-lived connection to the returned
                        // address.
                        if (tcpClient.Connected)
                        {
                            tcpClient.Close();
                            var serverIp = gateway.Address.ToString();
                            try
                            {
                                // The host name from reverse lookup is only logged. The address is
                                // returned, because OpenConnection passes this value to
                                // IPAddress.Parse.
                                var dnsResult = Dns.GetHostEntry(gateway.Address);
                                DebugHelper.WriteLine("NCID server host name: " + dnsResult.HostName);
                            }
                            catch (Exception ex)
                            {
                                DebugHelper.WriteLine(ex);
                            }

                            return serverIp;
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.WriteLine(ex);
                    }
                }
            }

            // An empty string means no gateway answered; OpenConnection treats it as no server and
            // reports a failed init.
            return string.Empty;
        }
        #endregion

        #region Workers

        /// <summary>
        /// Initializes the monitor on all lines.
        /// </summary>
        public void InitMonitorOnAllLines()
        {
            // InitStarted fires before any network work, so listeners see it even when the
            // connection then fails.
            if (this.InitStarted != null)
            {
                this.InitStarted();
            }

            this.IsInitialized = false;

            // When OpenConnection returns early or its connect throws, m_NcidTcpClient is still
            // the unconnected TcpClient created at its start, so the Connected check below skips
            // the timer and reader thread; the failed InitFinished has already been raised inside
            // OpenConnection if anyone subscribed.
            this.OpenConnection();

            if (this.m_NcidTcpClient.Connected)
            {
                // Reset before the timer starts so CheckInitStatus cannot see a flag left over
                // from an earlier init run.
                this.m_InitFinished = false;
                this.m_InitTimeHelper = DateTime.Now;

                // Calls CheckInitStatus every second after a one-second delay, with
                // m_InitTimeHelper set just above as the reference for its four-second wait; the
                // AutoResetEvent passed as state is not read by the callback.
                this.m_InitTimer = new Timer(this.CheckInitStatus, new AutoResetEvent(false), 1000, 1000);

                DebugHelper.WriteLine("Init NCID");

                DebugHelper.WriteLine("Starting NCID Socket Thread");

                // The reader runs on its own thread because ReadByte blocks until the server sends
                // data or the connection ends.
                this.m_ReadFromNcidDataStreamThread = new Thread(this.ReadNcidDataStreamBG);
                this.m_ReadFromNcidDataStreamThread.SetApartmentState(ApartmentState.STA);
                this.m_ReadFromNcidDataStreamThread.Start();
            }

            // Set whether or not the connection succeeded; success or failure is reported
            // separately through InitFinished.
            this.IsInitialized = true;
        }

        /// <summary>
        /// Shutdowns the monitor on all lines.
        /// </summary>
        public void ShutdownMonitorOnAllLines()
        {
            // The steps run in order on the calling thread: ShutdownStarted, close the socket and
            // reader, clear IsInitialized, then ShutdownFinished.
            if (this.ShutdownStarted != null)
            {
                this.ShutdownStarted();
            }

            this.CloseConnection();

            this.IsInitialized = false;

            if (this.ShutdownFinished != null)
            {
                this.ShutdownFinished();
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        private void CloseConnection()
        {
            // Each member is null-checked so this works even if no init has run; the stream and
            // client are closed before the reader thread is looked at.
            if (this.m_NcidDataStream != null)
            {
                this.m_NcidDataStream.Close();
            }

            if (this.m_NcidTcpClient != null)
            {
                this.m_NcidTcpClient.Close();
            }

            // Abort is only attempted when the reader thread exists and is still running, for
            // example while it is blocked in ReadByte.
            if (this.m_ReadFromNcidDataStreamThread != null
                && this.m_ReadFromNcidDataStreamThread.IsAlive)
            {
                this.m_ReadFromNcidDataStreamThread.Abort();
            }
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        private void OpenConnection()
        {
            // A new unconnected client is assigned first, so m_NcidTcpClient is not null after
            // this call even on the early-return path, and InitMonitorOnAllLines can test
            // Connected.
            this.m_NcidTcpClient = new TcpClient();

            if (!string.IsNullOrEmpty(this.NcidServer))
            {
                DebugHelper.WriteLine("User Configured NCID Server: " + this.NcidServer);
            }

            if ((string.IsNullOrEmpty(this.NcidServer)) || (this.NcidServer == "0.0.0.0"))
            {
                this.NcidServer = this.FindNcidServer();
                DebugHelper.WriteLine("No NCID server configured by user. NCID Server found: " + this.NcidServer);
            }

            // No ncidserver configured and not found automatically
            if (string.IsNullOrEmpty(this.NcidServer))
            {
                // Active and m_InitFinished are only updated when someone listens on InitFinished;
                // without a listener the method just returns with nothing connected.
                if (this.InitFinished != null)
                {
                    this.Active = false;
                    this.InitFinished(new InitEventArgs(false, "No NCID server configured and found. NCID init failed."));
                    this.m_InitFinished = true;
                    DebugHelper.WriteLine("No NCID server configured and found. NCID init failed.");
                }

                return;
            }

            try
            {
                DebugHelper.WriteLine("Try to connect to NCID server " + this.NcidServer + " on port " + this.NcidPort);
                // IPAddress.Parse needs NcidServer to be a literal IP address; a host name throws
                // here and ends in the catch below, which reports a failed init.
                this.m_NcidTcpClient = TcpHelper.Connect(new IPEndPoint(IPAddress.Parse(this.NcidServer), this.NcidPort), this.Timeout);
                DebugHelper.WriteLine("Connection succeeded.");
                // The stream stays open for the reader thread and is closed by CloseConnection.
                this.m_NcidDataStream = this.m_NcidTcpClient.GetStream();
            }
            catch (Exception exception)
            {
                // Setting m_InitFinished here keeps CheckInitStatus from later reporting success
                // for this attempt, but only when a listener is attached.
                if (this.InitFinished != null)
                {
                    this.Active = false;
                    this.InitFinished(new InitEventArgs(false, "Exception: " + exception));
                    this.m_InitFinished = true;
                }

                DebugHelper.WriteLine("Connection failed.");
                DebugHelper.WriteLine(exception);
            }
        }

        /// <summary>
        /// Parses the test line.
        /// </summary>
        /// <param name="pLine">The line.</param>
        public void ParseTestLine(string pLine)
        {
            // Routes the line through the same parser as socket data, so the same events fire as
            // for a received line.
            this.ParseNcidLine(pLine);
        }

        #region Parser

        /// <summary>
        /// Parses the ncid line.
        /// </summary>
        /// <param name="pLine">The line.</param>
        private void ParseNcidLine(string pLine)
        {
            // Pattern families are tried in a fixed order and a matching family returns, except
            // that a caller-ID log match falls through to the CIDINFO test; a line matching
            // nothing is only logged.
            DebugHelper.WriteLine("NCID: " + pLine);

            // The timestamp pattern expects day.month.year hour:minute:second followed by a
            // semicolon, and it is not anchored, so it also matches when the timestamp sits later
            // in the line.
            if (this.m_FritzDateTime.IsMatch(pLine))
            {
                DebugHelper.WriteLine("FritzDateTime matches.");

                Match match = this.m_FritzDateTime.Match(pLine);

                // The two-digit year group is added to 2000, so group 07 gives 2007; an impossible
                // day for the month makes the DateTime constructor throw.
                var year = 2000 + int.Parse(match.Groups["year"].ToString());
                var month = int.Parse(match.Groups["month"].ToString());
                var day = int.Parse(match.Groups["day"].ToString());
                var hour = int.Parse(match.Groups["hour"].ToString());
                var minute = int.Parse(match.Groups["minute"].ToString());
                int seconds = int.Parse(match.Groups["seconds"].ToString());

                DateTime StartTime = new DateTime(year, month, day, hour, minute, seconds);

                // Once the timestamp has matched, at most one of CALL, RING, CONNECT or DISCONNECT
                // is handled, tested in that order, and the method returns afterwards even if none
                // of them matched.
                if (this.m_FritzCall.IsMatch(pLine))
                {
                    DebugHelper.WriteLine("FritzCall matches.");

                    match = this.m_FritzCall.Match(pLine);

                    var myNumber = match.Groups["mynumber"].ToString();
                    string calledNumber = match.Groups["callednumber"].ToString();
                    string connectionId = match.Groups["connectionid"].ToString();

                    var call = new SmartCallMonitorApplication.Models.Call();
                    call.CallInfo.CalledNumber = calledNumber;
                    // Called numbers longer than three digits become Outbound and numbers of three
                    // digits or fewer, for example "12", become Inbound, while Direction is
                    // Outgoing in both cases.
                    if (calledNumber.Length > 3)
                    {
                        call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.Outbound;
                    }
                    else
                    {
                        call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.Inbound;
                    }

                    call.CallInfo.Direction = SmartCallMonitorApplication.Models.CallInfo.CallDirection.Outgoing;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.StartTime = StartTime;
                    // The pattern makes connectionid all digits, but a value beyond int range
                    // makes int.Parse throw; nothing here catches it, so when this runs on the
                    // reader thread its catch ends reading.
                    call.CallInfo.Id = int.Parse(connectionId);
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Ringing;

                    if (this.NewCall != null)
                    {
                        this.NewCall(this, new NewCallEventArgs(call));
                    }
                }
                else if (this.m_FritzRing.IsMatch(pLine))
                {
                    DebugHelper.WriteLine("FritzRing matches.");

                    match = this.m_FritzRing.Match(pLine);

                    string connectionId = match.Groups["connectionid"].ToString();
                    string callingNumber = match.Groups["callingnumber"].ToString();
                    var myNumber = match.Groups["mynumber"].ToString();

                    var call = new SmartCallMonitorApplication.Models.Call();
                    // The caller's number goes into CalledNumber; more than three digits gives
                    // External, otherwise Internal, so "21" is Internal.
                    call.CallInfo.CalledNumber = callingNumber;
                    if (callingNumber.Length > 3)
                    {
                        call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.External;
                    }
                    else
                    {
                        call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.Internal;
                    }

                    call.CallInfo.Direction = SmartCallMonitorApplication.Models.CallInfo.CallDirection.Incoming;
                    call.CallInfo.LineName = string.Empty;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.StartTime = StartTime;
                    call.CallInfo.Id = int.Parse(connectionId);
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Ringing;

                    if (this.NewCall != null)
                    {
                        this.NewCall(this, new NewCallEventArgs(call));
                    }
                }
                else if (this.m_FritzConnect.IsMatch(pLine))
                {
                    DebugHelper.WriteLine("FritzConnect matches.");

                    match = this.m_FritzConnect.Match(pLine);

                    string connectionId = match.Groups["connectionid"].ToString();
                    string connectedNumber = match.Groups["connectednumber"].ToString();

                    var call = new SmartCallMonitorApplication.Models.Call();
                    // CONNECT and DISCONNECT carry no timestamp of their own here, so StartTime is
                    // left unset and only the connection id in Id links the event to the call
                    // raised earlier for that id.
                    call.CallInfo.CalledNumber = connectedNumber;
                    call.CallInfo.LineName = string.Empty;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.Id = int.Parse(connectionId);
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Connected;

                    if (this.CallStateChanged != null)
                    {
                        this.CallStateChanged(this, new CallStateChangedEventArgs(call));
                    }
                }
                else if (this.m_FritzDisconnect.IsMatch(pLine))
                {
                    DebugHelper.WriteLine("FritzDisconnect matches.");

                    match = this.m_FritzDisconnect.Match(pLine);

                    string connectionId = match.Groups["connectionid"].ToString();
                    var duration = match.Groups["duration"].ToString();

                    var call = new SmartCallMonitorApplication.Models.Call();
                    call.CallInfo.LineName = string.Empty;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.Id = int.Parse(connectionId);
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Finished;

                    if (this.CallStateChanged != null)
                    {
                        this.CallStateChanged(this, new CallStateChangedEventArgs(call));
                    }
                }

                return;
            }

            // Server greeting lines that start with a 2x0 code and whitespace, such as "200 " or
            // "220 ", are only logged.
            if (this.m_NcidAnnounce.IsMatch(pLine))
            {
                DebugHelper.WriteLine("NcidAnnounce matches.");

                Match match = this.m_NcidAnnounce.Match(pLine);

                string message = match.Groups["message"].ToString();

                DebugHelper.WriteLine(message);

                return;
            }

            // A MSG or MSGLOG line counts as an init failure: InitFinished is raised with false
            // and m_InitFinished is set so the timer will not report success; this happens on
            // every such line, also after init has finished.
            if (this.m_NcidMessage.IsMatch(pLine))
            {
                DebugHelper.WriteLine("NcidMessage matches.");

                Match match = this.m_NcidMessage.Match(pLine);

                string message = match.Groups["message"].ToString();

                DebugHelper.WriteLine(message);

                if (this.InitFinished != null)
                {
                    this.InitFinished(new InitEventArgs(false, "NCID init missed by an NcidMessage."));
                    this.m_InitFinished = true;
                }

                return;
            }

            // LOG lines whose text starts with '#' are comments and are only logged.
            if (this.m_NcidCommentMessage.IsMatch(pLine))
            {
                DebugHelper.WriteLine("NcidCommentMessage matches.");

                Match match = this.m_NcidCommentMessage.Match(pLine);

                string message = match.Groups["message"].ToString();

                DebugHelper.WriteLine(message);

                return;
            }

            // Caller-ID records look like TYPE:
            // *DATE*ddmmyyyy*TIME*hhmm*LINE*...*NMBR*...*MESG*...*NAME*...*, where the type prefix
            // may be CID, CIDLOG, CIDOUT, OUT or absent.
            if (this.m_NcidCallerIdLog.IsMatch(pLine))
            {
                DebugHelper.WriteLine("NcidCallerIdLog matches.");

                Match match = this.m_NcidCallerIdLog.Match(pLine);

                // Uppercasing makes the comparisons below work whatever case the server sent,
                // since the pattern ignores case.
                string ncidline = match.Groups["type"].ToString().ToUpper();

                var year = int.Parse(match.Groups["year"].ToString());
                var month = int.Parse(match.Groups["month"].ToString());
                var day = int.Parse(match.Groups["day"].ToString());
                var hour = int.Parse(match.Groups["hour"].ToString());
                var minute = int.Parse(match.Groups["minute"].ToString());
                // The record has only minute precision, so seconds are set to zero; the year here
                // has four digits, unlike the two-digit timestamp year above.
                DateTime dateTime = new DateTime(year, month, day, hour, minute, 00);

                string calledNumber = match.Groups["number"].ToString();
                string lineName = match.Groups["line"].ToString();

                // "Withheld" and "Anonym" both map to the same localized empty-number string; the
                // comparisons are case-sensitive.
                if (calledNumber == "Withheld")
                {
                    calledNumber = Resources.NCID_EmptyNumberString;
                }

                if (calledNumber == "Anonym")
                {
                    calledNumber = Resources.NCID_EmptyNumberString;
                }

                // CID is a live incoming call and OUT a live outgoing one, and both are raised
                // through NewCall as Ringing.
                if (ncidline == "CID")
                {
                    var call = new SmartCallMonitorApplication.Models.Call();
                    call.CallInfo.CalledNumber = calledNumber;
                    call.CallInfo.LineName = lineName;
                    call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.External;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.StartTime = dateTime;
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Ringing;

                    if (this.NewCall != null)
                    {
                        this.NewCall(this, new NewCallEventArgs(call));
                    }
                }
                else if (ncidline == "OUT")
                {
                    var call = new SmartCallMonitorApplication.Models.Call();
                    call.CallInfo.CalledNumber = calledNumber;
                    call.CallInfo.LineName = lineName;
                    call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.Outbound;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.StartTime = dateTime;
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Ringing;

                    if (this.NewCall != null)
                    {
                        this.NewCall(this, new NewCallEventArgs(call));
                    }
                }
                else
                {
                    // Any other type, such as CIDLOG, CIDOUT or no prefix, is raised as a Finished
                    // call through CallStateChanged, and only when PastCall also has a subscriber.
                    var call = new SmartCallMonitorApplication.Models.Call();
                    call.CallInfo.CalledNumber = calledNumber;
                    call.CallInfo.LineName = lineName;
                    call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.External;
                    call.CallInfo.MonitoredBy = "NCID";
                    call.CallInfo.StartTime = dateTime;
                    call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Finished;

                    if (this.PastCall != null && this.CallStateChanged != null)
                    {
                        this.CallStateChanged(this, new CallStateChangedEventArgs(call));
                    }
                }
            }

            // No return comes before this test, so a caller-ID log line is also checked against
            // the CIDINFO pattern; CIDINFO lines carry a line number and a ring count that may be
            // negative.
            if (this.m_NcidCallerIdInformation.IsMatch(pLine))
            {
                DebugHelper.WriteLine("NcidCallerIdInformation matches.");

                Match match = this.m_NcidCallerIdInformation.Match(pLine);

                try
                {
                    // An empty line or ring group makes int.Parse throw, and the empty catch below
                    // drops that line without logging.
                    int line = int.Parse(match.Groups["line"].ToString());
                    int ringcount = int.Parse(match.Groups["ringcount"].ToString());
    
                    // A positive ring count means the phone is still ringing, and zero or a
                    // negative count is reported as Missed; in both cases the ring count text goes
                    // into CalledNumber and the line number into LineName.
                    if (ringcount > 0)
                    {
                        var call = new SmartCallMonitorApplication.Models.Call();
                        call.CallInfo.CalledNumber = ringcount.ToString();
                        call.CallInfo.LineName = line.ToString();
                        call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.External;
                        call.CallInfo.MonitoredBy = "NCID";
                        call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Ringing;

                        if (this.CallStateChanged != null)
                        {
                            this.CallStateChanged(this, new CallStateChangedEventArgs(call));
                        }
                    }
                    else
                    {
                        var call = new SmartCallMonitorApplication.Models.Call();
                        call.CallInfo.CalledNumber = ringcount.ToString();
                        call.CallInfo.LineName = line.ToString();
                        call.CallInfo.Type = SmartCallMonitorApplication.Models.CallInfo.CallType.External;
                        call.CallInfo.MonitoredBy = "NCID";
                        call.CallInfo.Status = SmartCallMonitorApplication.Models.CallInfo.CallStatus.Missed;

                        if (this.CallStateChanged != null)
                        {
                            this.CallStateChanged(this, new CallStateChangedEventArgs(call));
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads the NcidDataStream in background.
        /// </summary>
        private void ReadNcidDataStreamBG()
        {
            // Reads one byte at a time into a growing line; a byte below 30, which covers CR (13)
            // and LF (10), ends the line and hands it to ParseNcidLine.
            int data;

            // Restarts the reference time for CheckInitStatus when the reader actually begins.
            m_InitTimeHelper = DateTime.Now;

            string totalInput = string.Empty;

            try
            {
                data = this.m_NcidDataStream.ReadByte();
                while (data != -1)
                {
                    // Each byte is converted as one code point, and the ending control character
                    // is appended before parsing, so a line ending in CR LF is parsed first as the
                    // text plus CR and then as a lone LF, which matches no pattern.
                    totalInput += char.ConvertFromUtf32(data);
                    if (data < 30)
                    {
                        if (totalInput.Length > 0)
                        {
                            this.ParseNcidLine(totalInput);
                        }

                        totalInput = string.Empty;
                    }

                    // ReadByte returns -1 at end of stream, which ends the loop; a socket error or
                    // a parser exception lands in the catch and also ends the thread.
                    data = this.m_NcidDataStream.ReadByte();
                }
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        /// <summary>
        /// Checks the init status.
        /// </summary>
        /// <param name="pStateInfo">The state info.</param>
        private void CheckInitStatus(object pStateInfo)
        {
            // Runs on a thread-pool thread each second; elapsed time is taken from
            // m_InitTimeHelper, and the test uses the Seconds component of the span, so ticks at
            // one, two and three seconds return and the tick at four seconds goes on.
            DateTime now = DateTime.Now;
            TimeSpan duration = new TimeSpan(now.Ticks - this.m_InitTimeHelper.Ticks);

            if (duration.Seconds < 4)
            {
                return;
            }

            // If no failure set m_InitFinished during the wait, the absence of an error is taken
            // as success, and the flag then keeps later ticks from raising InitFinished again,
            // provided a listener was attached.
            if (!this.m_InitFinished)
            {
                DebugHelper.WriteLine("Check init status");

                //No init finished nor an exception/init failed
                if (this.InitFinished != null)
                {
                    this.InitFinished(new InitEventArgs(true, "NCID connection detected."));
                    this.m_InitFinished = true;
                }
            }
        }
        #endregion
        #endregion

        #region NCID Parsing Vars

        // Fritzbox
        private readonly Regex m_FritzDateTime = new Regex(
                    "(?'day'\\d\\d)\\.(?'month'\\d\\d)\\.(?'year'\\d\\d)\\s(?'hour'\\d\\d)\\:(?'minute'\\d\\d)\\:(?'seconds'\\d\\d);",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// CALL lines hold a connection id, an extension, the own number and the dialled number,
        /// all digits only, so a number containing '+' does not match.
        /// </summary>
        private readonly Regex m_FritzCall = new Regex(
                    "CALL;(?'connectionid'\\d+);(?'nebenstelle'\\d+);(?'mynumber'\\d+);(?'callednumber'\\d+);",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// RING lines hold a connection id, the caller's number and the own number; an empty caller
        /// number does not satisfy \d+, so such a line matches no Fritz case.
        /// </summary>
        private readonly Regex m_FritzRing = new Regex(
                    "RING;(?'connectionid'\\d+);(?'callingnumber'\\d+);(?'mynumber'\\d+);",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// The CONNECT and DISCONNECT patterns need only the connection id plus one more numeric
        /// field.
        /// </summary>
        private Regex m_FritzConnect =
                    new Regex(
                     "CONNECT;(?'connectionid'\\d+);(?'nebenstelle'\\d+);(?'connectednumber'\\d+);",
                         RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private Regex m_FritzDisconnect =
                    new Regex(
                     "DISCONNECT;(?'connectionid'\\d+);(?'duration'\\d+);",
                         RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private readonly Regex m_NcidAnnounce =
                    new Regex("^2[0|2]0\\s(?'message'.*)", RegexOptions.Compiled);

        /// <summary>
        /// The line and ring groups use \d*, so they can be empty; that case is dropped by the
        /// catch in ParseNcidLine.
        /// </summary>
        private readonly Regex m_NcidCallerIdInformation =
                    new Regex("^CIDINFO:\\s*\\*LINE\\*(?'line'\\d*)\\*RING\\*(?'ringcount'[-]*\\d*)\\*.*", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private readonly Regex m_NcidCommentMessage = new Regex(
                    "^LOG:\\s*\\#\\s*(?'message'.*)",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Matches MSG or MSGLOG at the start, followed by a colon and one whitespace character.
        /// </summary>
        private readonly Regex m_NcidMessage = new Regex(
                    "^MSG(LOG)?:\\s(?'message'.*)",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Unlike the other NCID patterns, this one has no ^ anchor, and LINE uses a greedy .*, so
        /// it runs on up to the last "*NMBR*" in the line.
        /// </summary>
        private readonly Regex m_NcidCallerIdLog = new Regex(
                    "(?'type'(CID|CIDLOG|CIDOUT|OUT)?):\\s*\\*DATE\\*(?'day'\\d\\d)(?'month'\\d\\d)(?'year'\\d\\d\\d\\d)\\*TIME\\*(?'hour'\\d\\d)(?'minute'\\d\\d)\\*LINE\\*(?'line'.*)\\*NMBR\\*(?'number'[^\\*]*)\\*MESG\\*(?'ncidLine'[^\\*]*)\\*NAME\\*(?'name'[^\\*]*)\\*.*",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);

        #endregion

        #region Private Members

        /// <summary>
        /// The NCID data stream.
        /// </summary>
        private NetworkStream m_NcidDataStream;

        /// <summary>
        /// The NCID tcp client.
        /// </summary>
        private TcpClient m_NcidTcpClient;

        /// <summary>
        /// The reader thread.
        /// </summary>
        private Thread m_ReadFromNcidDataStreamThread;

        /// <summary>
        /// Whether the init has finished.
        /// </summary>
        private bool m_InitFinished;

        /// <summary>
        /// The initialize time helper
        /// </summary>
        private DateTime m_InitTimeHelper;

        /// <summary>
        /// The initialize timer
        /// </summary>
        private Timer m_InitTimer;

        #endregion
    }
}
