/*
 * Watches a modem on a serial port for incoming calls and turns each recognised caller-ID text
 * into a new call event. InitMonitorOnAllLines opens the port, attaches the data and error
 * handlers and sends the init string. Port_DataReceived then reads each chunk of text and checks
 * it against two patterns: the DATE/TIME/NMBR/NAME caller-ID form, then the RING plus +CLIP form.
 * ShutdownMonitorOnAllLines closes the port but keeps the port object. The event argument classes
 * at the end carry one call, or a call and its redirected call.
 */
using System;
using System.Text;

using Jam.Utils;

using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using System.Text.RegularExpressions;

using SmartCallMonitorApplication.Core;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper
{
    public class COMModemCallWrapper : CallPluginWrapper, ICallPluginWrapper
    {
        /// <summary>
        /// Needs RING\r\n, optional DATE and TIME lines, a required NMBR line and an optional NAME
        /// line, then at least one more letter, digit, CR/LF, dot or space. For example,
        /// "RING\r\nNMBR = 12345\r\nNAME = Ann\r\n" matches with Number "12345" and Name "Ann".
        /// </summary>
        private readonly Regex m_RingRegex = new Regex(@"[\w\d\r\n\.\ ]*RING\r\n(DATE = (?'Date'\d*)\r\n)?(TIME = (?'Time'\d*)\r\n)?NMBR = (?'Number'\d*)\r\n(NAME = (?'Name'[\w\d\-\ \.]*))?[\w\d\r\n\.\ ]+", RegexOptions.Compiled);
        /// <summary>
        /// Matches RING, a blank line, then +CLIP: with a quoted number that may hold a leading
        /// plus, such as "+4912345".
        /// </summary>
        private readonly Regex m_ClipRingRegex = new Regex(@"[\w\d\r\n\.\ ]*RING\r\n\r\n\+CLIP\:\s""(?'Number'[\+\d]*)""", RegexOptions.Compiled);

        /// <summary>
        /// Created once on first init and reused after shutdown, so later changes to COMPort or
        /// BaudRate do not reach an existing port.
        /// </summary>
        private System.IO.Ports.SerialPort m_Port;

        private string m_COMPort;
        public string COMPort
        {
            get { return m_COMPort; }
            set { m_COMPort = value; }
        }
        private int m_BaudRate = 9600;
        public int BaudRate
        {
            get { return m_BaudRate; }
            set { m_BaudRate = value; }
        }
        private string m_InitString;
        public string InitString
        {
            get { return m_InitString; }
            set { m_InitString = value; }
        }
        private Encoding m_ModemEncoding = Encoding.ASCII;
        public Encoding ModemEncoding
        {
            get { return m_ModemEncoding; }
            set { m_ModemEncoding = value; }
        }

        public void InitMonitorOnAllLines()
        {
            if (InitStarted != null)
                InitStarted();

            IsInitialized = false;

            bool lInitSuccessful = false;

            // With no port yet and no COMPort set, the method returns before InitFinished is
            // raised, and IsInitialized stays false.
            if (m_Port == null)
            {
                if (COMPort == null)
                    return;

                m_Port = new System.IO.Ports.SerialPort(COMPort, BaudRate);
            }

            // Handlers are attached only while the port is closed; any earlier attachment is
            // removed first so that one ring raises NewCall only once.
            if (m_Port.IsOpen == false)
            {
                m_Port.RtsEnable = true;
                m_Port.Encoding = ModemEncoding;
                m_Port.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(Port_DataReceived);
                m_Port.ErrorReceived -= new System.IO.Ports.SerialErrorReceivedEventHandler(Port_ErrorReceived);
                m_Port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(Port_DataReceived);
                m_Port.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(Port_ErrorReceived);

                try
                {
                    m_Port.Open();
                    // WriteLine adds the port's own NewLine after the Environment.NewLine added
                    // here. A null InitString sends only the line endings.
                    m_Port.WriteLine(InitString + Environment.NewLine);

                    Helper.DebugHelper.WriteLine("Init COM: " + COMPort);

                    lInitSuccessful = true;
                }
                catch (Exception ex)
                {
                    Helper.DebugHelper.WriteLine(ex);
                }
            }

            // IsInitialized is set after this event whether the open succeeded or not; the success
            // flag travels only in the event arguments.
            if (InitFinished != null)
                InitFinished(new MonitorControlEventArgs.InitEventArgs(lInitSuccessful, null));

            IsInitialized = true;
        }

        /// <summary>
        /// Serial errors are only logged; the port stays open and no event is raised.
        /// </summary>
        void Port_ErrorReceived(object pSender, System.IO.Ports.SerialErrorReceivedEventArgs pE)
        {
            Helper.DebugHelper.WriteLine("COM Error:");
            Helper.DebugHelper.WriteLine(pE);
        }

        /// <summary>
        /// Runs on the port's event thread. Each check sees only the text read in this event, and
        /// nothing is kept between events, so a ring message split across two reads matches neither
        /// pattern.
        /// </summary>
        void Port_DataReceived(object pSender, System.IO.Ports.SerialDataReceivedEventArgs pE)
        {
            switch (pE.EventType)
            {
                case System.IO.Ports.SerialData.Chars:
                    // Returns before ReadExisting, so the received text stays in the port buffer.
                    if (BaudRate == 0)
                        return;

                    string lReceived = m_Port.ReadExisting();
                    Helper.DebugHelper.WriteLine("Char: " + lReceived);
                    
                    // The caller-ID form is tried first, and a chunk raises at most one NewCall.
                    if (m_RingRegex.IsMatch(lReceived))
                    {
                       
                            Match lRingMatch = m_RingRegex.Match(lReceived);

                            // Date and Time are read here, but the call's StartTime comes from the
                            // local clock.
                            string lDate = lRingMatch.Groups["Date"].ToString();
                            string lTime = lRingMatch.Groups["Time"].ToString();
                            string lNumber = lRingMatch.Groups["Number"].ToString();
                            // An absent NAME group gives an empty string, so FirstName is set to
                            // "" rather than null.
                            string lName = lRingMatch.Groups["Name"].ToString();

                            Models.Call lCall = new Models.Call();
                            lCall.CallInfo.CalledNumber = lNumber;
                            lCall.CallInfo.Type = Models.CallInfo.CallType.External;
                            lCall.ContactModel.FirstName = lName;
                            lCall.CallInfo.MonitoredBy = "COM";
                            lCall.CallInfo.StartTime = DateTime.Now;

                            if (NewCall != null)
                                NewCall(this, new Core.ApplicationEventArgs.NewCallEventArgs(lCall));

                        
                    }
                    else if (m_ClipRingRegex.IsMatch(lReceived))
                    {
                        // This form gives only the number, so ContactModel is left as Models.Call
                        // creates it.
                        Match lRingMatch = m_ClipRingRegex.Match(lReceived);

                        string lNumber = lRingMatch.Groups["Number"].ToString();

                        Models.Call lCall = new Models.Call();
                        lCall.CallInfo.CalledNumber = lNumber;
                        lCall.CallInfo.Type = Models.CallInfo.CallType.External;
                        lCall.CallInfo.MonitoredBy = "COM";
                        lCall.CallInfo.StartTime = DateTime.Now;

                        if (NewCall != null)
                            NewCall(this, new Core.ApplicationEventArgs.NewCallEventArgs(lCall));

                    }

                    break;
                // End-of-file notices are ignored and nothing is read.
                case System.IO.Ports.SerialData.Eof:
                    break;
            }
        }

        /// <summary>
        /// Closes the port only if it is open. ShutdownStarted and ShutdownFinished are raised even
        /// when no port was ever created.
        /// </summary>
        public void ShutdownMonitorOnAllLines()
        {
            if (ShutdownStarted != null)
                ShutdownStarted();

            if (m_Port != null)
                if (m_Port.IsOpen)
                    m_Port.Close();

            IsInitialized = false;

            if (ShutdownFinished != null)
                ShutdownFinished();
        }

        public event EventHandler<Core.ApplicationEventArgs.NewCallEventArgs> NewCall;

        public event Action InitStarted;
        public event Action<MonitorControlEventArgs.InitEventArgs> InitFinished;

        public event Action ShutdownStarted;
        public event Action ShutdownFinished;
    }

}

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs
{
    /// <summary>
    /// Carries the changed call together with the call it was redirected to, as public fields.
    /// </summary>
    public class CallInfoChangedEventArgs : EventArgs
    {
        public Models.Call RedirectedCall;
        public Models.Call Call;

        public CallInfoChangedEventArgs(Models.Call pCall, Models.Call pRedirected)
        {
            Call = pCall;
            RedirectedCall = pRedirected;
        }
    }

    public class CallStateChangedEventArgs : EventArgs
    {
        public Models.Call Call { get; set; }
        public CallStateChangedEventArgs(Models.Call pCall)
        {
            this.Call = pCall;
        }
    }
}
