namespace SmartCallMonitorApplication.Models
{
    using JulMar.Atapi;
    using SmartCallMonitorApplication.CallMonitorControl.Helper;
    using SmartCallMonitorApplication.Core.Helper;
    using SmartCallMonitorApplication.Core.Manager;
    using SmartCallMonitorApplication.Core.ModelBase;
    using SmartCallMonitorApplication.Properties;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Text;

    [Serializable]
    public class CallInfo : Model
    {
        private CallStatus m_Status;

        /// <summary>
        /// Action to inform a UI that the call data changed
        /// </summary>
        public event Action CallStatusChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfo" /> class.
        /// </summary>
        public CallInfo()
        {
            this.StartTime = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallInfo" /> class.
        /// </summary>
        /// <param name="pTapiCall">The p tapi call.</param>
        public CallInfo(TapiCall pTapiCall)
        {
            // Outbound calls store the dialled party and all other origins store the caller, so
            // CalledNumber always holds the remote party's number.
            if (pTapiCall.CallOrigin == CallOrigins.Outbound)
            {
                this.CalledNumber = pTapiCall.CalledId;
            }
            else
            {
                this.CalledNumber = pTapiCall.CallerId;
            }

            this.LineName = pTapiCall.Line.Name;

            this.CallingLinePermanentId = pTapiCall.Line.PermanentId;

            this.RedirectingNumber = pTapiCall.RedirectingId;

            // Type is mapped by enum member name; an origin with no CallType member of the same
            // name leaves Type at its default, None (0).
            CallType type;
            if (Enum.TryParse(pTapiCall.CallOrigin.ToString(), out type))
            {
                this.Type = type;
            }

            // Direction is decided in up to three passes (call address, then line addresses, then
            // call type), and each later pass runs only while the earlier ones left it Unknown.
            Direction = CallDirection.Unknown;
            if ((pTapiCall.Address != null) && !string.IsNullOrEmpty(pTapiCall.Address.Address))
            {
                // Matching the local address against CalledId means this side was called, so the
                // call is incoming; a match against CallerId means it is outgoing.
                if (pTapiCall.Address.Address == pTapiCall.CalledId)
                {
                    Direction = CallDirection.Incoming;
                }
                else if (pTapiCall.Address.Address == pTapiCall.CallerId)
                {
                    Direction = CallDirection.Outgoing;
                }
                else
                {
                    Direction = CallDirection.Unknown;
                }

                if (Direction != CallDirection.Unknown)
                {
                    DebugHelper.WriteLine("CallDirection set using TapiCall.Address: " + Direction);
                }
            }

            // This runs for a call without an address as well, because Direction starts as
            // Unknown. The line passes therefore run whenever the first pass did not decide it.
            if ((Direction == CallDirection.Unknown) && (pTapiCall.Line != null) && pTapiCall.Line.Addresses != null)
            {
                if (pTapiCall.Line.Addresses.Any(address => address.Address == pTapiCall.CalledId))
                {
                    Direction = CallDirection.Incoming;
                }
                else if (pTapiCall.Line.Addresses.Any(address => address.Address == pTapiCall.CallerId))
                {
                    Direction = CallDirection.Outgoing;
                }
                else
                {
                    Direction = CallDirection.Unknown;
                }

                if (Direction != CallDirection.Unknown)
                {
                    DebugHelper.WriteLine("CallDirection set using Line.Addresses: " + Direction);
                }
            }

            // This is the last fallback; a call whose Type is neither Inbound nor Outbound stays
            // Unknown.
            if (Direction == CallDirection.Unknown)
            {
                if (Type == CallType.Inbound)
                {
                    Direction = CallDirection.Incoming;
                }
                else if (Type == CallType.Outbound)
                {
                    Direction = CallDirection.Outgoing;
                }
                else
                {
                    Direction = CallDirection.Unknown;
                }

                DebugHelper.WriteLine("CallDirection set by CallType: " + Direction);
            }
            DebugHelper.WriteLine("CALL CREATED WITH TYPE " + pTapiCall.CallOrigin);

            // StartTime marks when this object was created, not when the call itself began.
            this.StartTime = DateTime.Now;

            this.Id = pTapiCall.Id;
        }

        /// <summary>
        /// The direction of a call.
        ///
        /// This information can not be accessed using Microsoft Windows 7 Telephony Programming Interface (Tapi).
        /// The value is set using TapiCall.CallOrigin.
        /// </summary>
        [Flags]
        public enum CallDirection
        {
            /// <summary>
            /// Incoming is 0, so with [Flags] a HasFlag(Incoming) test is always true and an
            /// unassigned Direction reads as Incoming.
            /// </summary>
            Incoming = 0,
            Outgoing = 1,
            Unknown = 2,
            Test = 4
        }

        [Flags]
        public enum CallStatus
        {
            /// <summary>
            /// No call information released yet.
            ///
            /// This declaration is used at the runtime only.
            /// </summary>
            Idle = 0,

            /// <summary>
            /// The call state is unknown. Following reasons are possible:
            ///
            /// 1. The platform is waiting for the service provider to inform.
            /// 2. It is an outbound call initiated from the device
            /// 3. Due to limitations of the service provider.
            /// 4. The communications operating system cannot determine the call state.
            ///
            /// </summary>
            Unknown = 1,

            /// <summary>
            /// Call is actively ringing. (Connection start)
            /// </summary>
            Ringing = 2,

            /// <summary>
            /// Call has been established. (Conncection established)
            /// </summary>
            Connected = 4,

            /// <summary>
            /// Call was not accepted within the ringing period.
            /// </summary>
            Missed = 8,

            /// <summary>
            /// Call has been terminated.
            ///
            /// This state is used at the runtime only.
            /// </summary>
            Finished = 16,

            /// <summary>
            /// The call is active on the device (connection established)
            ///
            /// This declaration is used at the runtime only.
            /// </summary>
            OnHold = 32,

            /// <summary>
            /// The call is a test call to get used for the callers name.
            /// </summary>
            Test = 64,

            /// <summary>
            /// All values are possible.
            ///
            /// </summary>
            All = Idle | Unknown | Ringing | Connected | Missed | Finished
        }

        [Flags]
        public enum CallType
        {
            /// <summary>
            /// The values are not in declaration order. All leaves out Test (8), so a filter using
            /// All excludes test calls.
            /// </summary>
            Conference = 64,
            External = 4,
            Inbound = 128,
            Internal = 2,
            None = 0,
            Outbound = 1,
            Unavailable = 32,
            Unknown = 16,
            Test = 8,
            All = Conference | External | Inbound | Internal | None | Outbound | Unavailable | Unknown
        }

        public int Id
        {
            get;
            set;
        }

        public CallType Type
        {
            get;
            set;
        }

        public CallStatus Status
        {
            get
            {
                return this.m_Status;
            }

            set
            {
                // The event fires only on a real change, so setting the same status twice raises
                // it once.
                if (this.m_Status == value)
                {
                    return;
                }

                this.m_Status = value;

                // The handler is copied to a local so that a subscriber removed on another thread
                // between the null check and the call cannot cause a null call.
                Action callStatusChanged = CallStatusChanged;
                if (callStatusChanged != null) callStatusChanged();
            }
        }

        public CallDirection Direction
        {
            get;
            set;
        }

        public string LineName
        {
            get;
            set;
        }

        public string MonitoredBy
        {
            get;
            set;
        }

        [Required]
        public int CallingLinePermanentId
        {
            get;
            set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public DateTime ConnectedStartTime
        {
            get;
            set;
        }

        public DateTime EndTime
        {
            get;
            set;
        }

        public long Duration
        {
            get;
            set;
        }

        public string CalledNumber
        {
            get;
            set;
        }

        public string RedirectingNumber
        {
            get;
            set;
        }

        public string InternationalPrefix
        {
            get;
            set;
        }

        public string RegionCodeAndLocalNumber
        {
            get;
            set;
        }

        public string LocalAreaCode
        {
            get;
            set;
        }

        public string LocalCode
        {
            get;
            set;
        }

        public Boolean IsIncomingCall
        {
            get
            {
                return (this.Direction == CallDirection.Incoming);
            }
        }
        public Boolean IsOutgoingCall
        {
            get
            {
                return (this.Direction == CallDirection.Outgoing);
            }
        }

        public Boolean IsTestCall
        {
            get
            {
                return (this.Type == CallType.Test);
            }
        }

        public Boolean IsInternalCall
        {
            get
            {
                // A dialled number of three digits or fewer is treated as an internal extension.
                // CalledNumber must not be null here, or Length throws.
                if ((this.Type == CallType.Outbound) && (this.CalledNumber.Length <= 3))
                {
                    return true;
                }
                // Every inbound call counts as internal, whatever its number.
                if ((this.Type == CallType.Inbound))
                {
                    return true;
                }
                return (this.Type == CallType.Internal);
            }
        }

        public Boolean IsExternalCall
        {
            get
            {
                if (this.Type == CallType.External)
                {
                    return true;
                }

                // This uses the same three-digit rule as IsInternalCall, so an outbound call with
                // a longer number is external. Inbound calls are never external.
                return ((this.Type == CallType.Outbound) && (this.CalledNumber.Length > 3));
            }
        }

        public Boolean IsInfoValid = true;

        /// <summary>
        /// Return a clear text description of the call info
        /// </summary>
        /// <returns>as represented by all public fields in a tooltip</returns>
        public override string ToString()
        {
            StringBuilder output = new StringBuilder();

            output.AppendLine(String.Format(Resources.Number + ": {0}", CalledNumber));

            if (!String.IsNullOrEmpty(RedirectingNumber))
            {
                output.AppendLine(String.Format("Via: {0}", RedirectingNumber));
            }

            output.AppendLine(String.Format("{0}", LineName));
            output.AppendLine(String.Format("{0}", StartTime));

            // Duration is read as ticks. The hh format wraps at 24 hours and drops the days, so 25
            // hours prints as 01:00:00.
            output.Append(String.Format("{0:" + @"hh\:mm\:ss" + "}", TimeSpan.FromTicks(Duration)));

            return output.ToString();
        }
    }
}
