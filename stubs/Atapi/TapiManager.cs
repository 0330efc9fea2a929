// Stand-in for JulMar.Atapi (TAPI 2.x wrapper): TapiManager, TapiLine and TapiAddress over the simulated telephony
// device (TapiSimulator). Each manager builds new line objects from the device's lines; open lines raise the device's
// events with the line as sender.

using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace JulMar.Atapi
{
    /// <summary>
    /// Entry point to the telephony system: its lines and location information.
    /// </summary>
    public sealed class TapiManager
    {
        private readonly string m_ApplicationName;
        private TapiLine[] m_Lines = new TapiLine[0];

        /// <summary>
        /// Creates a manager for the named application.
        /// </summary>
        public TapiManager(string pApplicationName)
        {
            m_ApplicationName = pApplicationName;
        }

        /// <summary>
        /// Builds the line objects from the device's lines; true when there is at least one line.
        /// </summary>
        public bool Initialize()
        {
            SimulatedLine[] definitions = TapiSimulator.Lines;
            m_Lines = new TapiLine[definitions.Length];
            for (int i = 0; i < definitions.Length; i++)
            {
                m_Lines[i] = new TapiLine(definitions[i], i);
                TapiSimulator.AddLineObject(definitions[i], m_Lines[i]);
            }
            return m_Lines.Length > 0;
        }

        /// <summary>
        /// Closes every line of this manager and releases their handles.
        /// </summary>
        public void Shutdown()
        {
            foreach (TapiLine line in m_Lines)
            {
                line.Release();
            }
        }

        /// <summary>
        /// The lines found by Initialize.
        /// </summary>
        public TapiLine[] Lines
        {
            get { return m_Lines; }
        }

        /// <summary>
        /// The line with the given permanent id, or null.
        /// </summary>
        public TapiLine GetLineByPermanentId(int pPermanentId)
        {
            return m_Lines.FirstOrDefault(line => line.PermanentId == pPermanentId);
        }

        /// <summary>
        /// The device's countries and calling locations.
        /// </summary>
        public LocationInformation LocationInformation
        {
            get { return TapiSimulator.GetLocationInformation(); }
        }
    }

    /// <summary>
    /// A telephony line. Events arrive only while the line is open.
    /// </summary>
    public sealed class TapiLine
    {
        private readonly SimulatedLine m_Definition;
        private readonly LineHandleOfDevice m_LineHandle = new LineHandleOfDevice();
        private readonly TapiAddress[] m_Addresses;
        private bool m_IsOpen;

        internal TapiLine(SimulatedLine pDefinition, int pId)
        {
            m_Definition = pDefinition;
            Id = pId;
            m_Addresses = pDefinition.Addresses.Select(address => new TapiAddress(this, address)).ToArray();
        }

        /// <summary>The line name.</summary>
        public string Name
        {
            get { return m_Definition.Name; }
        }

        /// <summary>The permanent line id.</summary>
        public int PermanentId
        {
            get { return m_Definition.PermanentId; }
        }

        /// <summary>The device id of the line in its manager.</summary>
        public int Id { get; private set; }

        /// <summary>True when the device reports the line usable.</summary>
        public bool IsValid
        {
            get { return m_Definition.IsValid; }
        }

        /// <summary>The handle of the line; closed once its manager has shut down.</summary>
        public SafeHandle LineHandle
        {
            get { return m_LineHandle; }
        }

        /// <summary>What the line can do.</summary>
        public LineCapabilities Capabilities
        {
            get { return new LineCapabilities(m_Definition.SupportsVoiceCalls, m_Definition.SupportsMakeCall); }
        }

        /// <summary>True while the line is open.</summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
        }

        /// <summary>The line's addresses.</summary>
        public TapiAddress[] Addresses
        {
            get { return m_Addresses; }
        }

        /// <summary>The status of the line.</summary>
        public LineStatus Status
        {
            get { return new LineStatus(); }
        }

        /// <summary>Raised when a new call appears on the line.</summary>
        public event EventHandler<NewCallEventArgs> NewCall;

        /// <summary>Raised when a call on the line changes state.</summary>
        public event EventHandler<CallStateEventArgs> CallStateChanged;

        /// <summary>Raised when information of a call on the line changes.</summary>
        public event EventHandler<CallInfoChangeEventArgs> CallInfoChanged;

        /// <summary>Raised when the line's information changes.</summary>
        public event EventHandler<LineInfoChangeEventArgs> Changed;

        /// <summary>Raised when information of an address of the line changes.</summary>
        public event EventHandler<AddressInfoChangeEventArgs> AddressChanged;

        /// <summary>
        /// Opens the line for the given media modes; a TapiException when it is open already, invalid, released or
        /// fails on the device.
        /// </summary>
        public void Open(MediaModes pMediaModes)
        {
            if (m_IsOpen)
            {
                throw new TapiException("Line " + Name + " is already open.");
            }
            if (!IsValid || m_LineHandle.IsClosed || m_Definition.FailOnOpen)
            {
                throw new TapiException("Line " + Name + " could not be opened.");
            }
            m_IsOpen = true;
            TapiSimulator.SetOpen(m_Definition, this, true);
        }

        /// <summary>
        /// Closes the line.
        /// </summary>
        public void Close()
        {
            if (m_IsOpen)
            {
                m_IsOpen = false;
                TapiSimulator.SetOpen(m_Definition, this, false);
            }
        }

        /// <summary>
        /// The calls now on the line.
        /// </summary>
        public TapiCall[] GetCalls()
        {
            return TapiSimulator.GetCalls(PermanentId);
        }

        /// <summary>
        /// The call on the line with the given id, or null.
        /// </summary>
        public TapiCall GetCallById(int pCallId)
        {
            return GetCalls().FirstOrDefault(call => call.Id == pCallId);
        }

        /// <summary>
        /// Translates a number for dialing. The number is dialed as given; the destination country is the country
        /// whose code follows a leading "+", else the country of the current calling location, else null.
        /// </summary>
        public NumberInfo TranslateNumber(string pNumber, TranslationOptions pOptions)
        {
            if (pNumber == null)
            {
                throw new TapiException("No number to translate.");
            }

            LocationInformation locations = TapiSimulator.GetLocationInformation();
            Country destination = null;
            if (pNumber.StartsWith("+"))
            {
                string digits = new string(pNumber.Substring(1).Where(Char.IsDigit).ToArray());
                destination = locations.Countries
                    .Where(country => digits.StartsWith(country.CountryCode.ToString()))
                    .OrderByDescending(country => country.CountryCode.ToString().Length)
                    .FirstOrDefault();
            }
            else if (locations.CallingLocations.Length > 0)
            {
                destination = locations.CallingLocations[0].Country;
            }
            return new NumberInfo(pNumber, destination);
        }

        /// <summary>
        /// Shows the line's configuration dialog; the simulated device has none, so this is always false.
        /// </summary>
        public bool Config(IntPtr pOwnerWindow, string pDeviceClass)
        {
            return false;
        }

        internal void RaiseNewCall(NewCallEventArgs pArgs)
        {
            NewCall?.Invoke(this, pArgs);
        }

        internal void RaiseCallStateChanged(CallStateEventArgs pArgs)
        {
            CallStateChanged?.Invoke(this, pArgs);
        }

        internal void RaiseCallInfoChanged(CallInfoChangeEventArgs pArgs)
        {
            CallInfoChanged?.Invoke(this, pArgs);
        }

        internal SimulatedLine Definition
        {
            get { return m_Definition; }
        }

        /// <summary>
        /// Closes the line and its handle when its manager shuts down.
        /// </summary>
        internal void Release()
        {
            Close();
            m_LineHandle.Dispose();
        }

        /// <summary>
        /// The handle of a simulated line: nothing to release on the device.
        /// </summary>
        private sealed class LineHandleOfDevice : SafeHandle
        {
            public LineHandleOfDevice() : base(new IntPtr(1), true)
            {
            }

            public override bool IsInvalid
            {
                get { return false; }
            }

            protected override bool ReleaseHandle()
            {
                return true;
            }
        }
    }

    /// <summary>
    /// An address (number) of a line.
    /// </summary>
    public sealed class TapiAddress
    {
        private readonly TapiLine m_Line;

        internal TapiAddress(TapiLine pLine, string pAddress)
        {
            m_Line = pLine;
            Address = pAddress;
        }

        /// <summary>The number of the address.</summary>
        public string Address { get; private set; }

        /// <summary>
        /// Places a call from this address to the given number: the call starts Dialing, then rings back.
        /// A TapiException when the line is not open or cannot place calls.
        /// </summary>
        public TapiCall MakeCall(string pAddress)
        {
            if (!m_Line.IsOpen || !m_Line.Definition.SupportsMakeCall)
            {
                throw new TapiException("Line " + m_Line.Name + " cannot place a call.");
            }
            if (String.IsNullOrEmpty(pAddress))
            {
                throw new TapiException("No number to call.");
            }

            var call = new TapiCall(m_Line, this, CallOrigins.Outbound, CallReasons.Direct, Privilege.Owner);
            call.CallerId = Address;
            call.CalledId = pAddress;
            TapiSimulator.AddCall(m_Line.Definition, call, CallState.Dialing);
            TapiSimulator.SetState(call, CallState.Ringback);
            return call;
        }
    }
}
