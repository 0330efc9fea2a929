// Stand-in for JulMar.Atapi (TAPI 2.x wrapper): the enums, capability, location and parameter types that the
// program reads, for a simulated telephony device (see TapiSimulator).

using System;

namespace JulMar.Atapi
{
    /// <summary>
    /// State of a call on the simulated device.
    /// </summary>
    public enum CallState
    {
        None,
        Idle,
        Offering,
        Accepted,
        Dialtone,
        Dialing,
        Ringback,
        Busy,
        SpecialInfo,
        Connected,
        Proceeding,
        OnHold,
        Conferenced,
        OnHoldPendingConference,
        OnHoldPendingTransfer,
        Disconnected,
        Unknown
    }

    /// <summary>
    /// Where a call comes from; the names equal the program's CallInfo.CallType names.
    /// </summary>
    public enum CallOrigins
    {
        Unknown,
        Outbound,
        Inbound,
        Internal,
        External,
        Unavailable,
        Conference
    }

    /// <summary>
    /// Why a call arrived on the line.
    /// </summary>
    public enum CallReasons
    {
        Unknown,
        Direct,
        Redirect,
        Transfer
    }

    /// <summary>
    /// How a connected call is connected.
    /// </summary>
    public enum ConnectModes
    {
        Active,
        ActiveHeld
    }

    /// <summary>
    /// The privilege the application holds on a call; call control needs Owner.
    /// </summary>
    public enum Privilege
    {
        Monitor,
        Owner
    }

    /// <summary>
    /// Options of a number translation.
    /// </summary>
    [Flags]
    public enum TranslationOptions
    {
        None = 0
    }

    /// <summary>
    /// Media modes of a line or call.
    /// </summary>
    [Flags]
    public enum MediaModes
    {
        None = 0,
        InteractiveVoice = 4
    }

    /// <summary>
    /// Bearer modes of a call.
    /// </summary>
    [Flags]
    public enum BearerModes
    {
        None = 0,
        Voice = 1
    }

    /// <summary>
    /// Which information of a call changed.
    /// </summary>
    [Flags]
    public enum CallInfoChangeTypes
    {
        None = 0,
        CallerId = 1,
        CalledId = 2,
        ConnectedId = 4,
        RedirectionId = 8,
        RedirectingId = 16,
        Origin = 32,
        Reason = 64
    }

    /// <summary>
    /// Which information of a line changed.
    /// </summary>
    [Flags]
    public enum LineInfoChangeTypes
    {
        None = 0,
        Open = 1,
        Close = 2,
        InService = 4,
        OutOfService = 8,
        Other = 16
    }

    /// <summary>
    /// Failure of a line or call operation on the device.
    /// </summary>
    public class TapiException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public TapiException(string pMessage) : base(pMessage)
        {
        }
    }

    /// <summary>
    /// What a line can do.
    /// </summary>
    public sealed class LineCapabilities
    {
        internal LineCapabilities(bool pSupportsVoiceCalls, bool pSupportsMakeCall)
        {
            SupportsVoiceCalls = pSupportsVoiceCalls;
            SupportsMakeCall = pSupportsMakeCall;
            MediaModes = MediaModes.InteractiveVoice;
        }

        /// <summary>
        /// True when the line carries voice calls.
        /// </summary>
        public bool SupportsVoiceCalls { get; private set; }

        /// <summary>
        /// The media modes the line can be opened with.
        /// </summary>
        public MediaModes MediaModes { get; private set; }

        /// <summary>
        /// True when calls can be placed on the line.
        /// </summary>
        public bool SupportsMakeCall { get; private set; }
    }

    /// <summary>
    /// Status of a line.
    /// </summary>
    public sealed class LineStatus
    {
        internal LineStatus()
        {
        }
    }

    /// <summary>
    /// What can be done with a call in its current state.
    /// </summary>
    public sealed class CallFeatureSet
    {
        internal CallFeatureSet(CallState pState)
        {
            CanAnswer = pState == CallState.Offering || pState == CallState.Accepted;
            CanRedirect = pState == CallState.Offering || pState == CallState.Accepted;
            CanDrop = pState != CallState.Idle && pState != CallState.None;
            CanHold = pState == CallState.Connected;
            CanUnhold = pState == CallState.OnHold || pState == CallState.OnHoldPendingTransfer;
            CanBlindTransfer = pState == CallState.Connected;
            CanSetupTransfer = pState == CallState.Connected;
        }

        /// <summary>True when the call can be answered.</summary>
        public bool CanAnswer { get; private set; }

        /// <summary>True when the call can be dropped.</summary>
        public bool CanDrop { get; private set; }

        /// <summary>True when the call can be put on hold.</summary>
        public bool CanHold { get; private set; }

        /// <summary>True when the call can be taken off hold.</summary>
        public bool CanUnhold { get; private set; }

        /// <summary>True when the call can be redirected.</summary>
        public bool CanRedirect { get; private set; }

        /// <summary>True when the call can be transferred blind.</summary>
        public bool CanBlindTransfer { get; private set; }

        /// <summary>True when a consultation transfer can be set up.</summary>
        public bool CanSetupTransfer { get; private set; }
    }

    /// <summary>
    /// A country known to the telephony system.
    /// </summary>
    public class Country
    {
        /// <summary>
        /// The country's calling code, e.g. 49.
        /// </summary>
        public readonly int CountryCode;

        /// <summary>
        /// The country's name.
        /// </summary>
        public readonly string Name;

        internal Country(int pCountryCode, string pName)
        {
            CountryCode = pCountryCode;
            Name = pName;
        }
    }

    /// <summary>
    /// A dialing location: the country and area code the user calls from.
    /// </summary>
    public class CallingLocation
    {
        /// <summary>
        /// The country of the location.
        /// </summary>
        public readonly Country Country;

        /// <summary>
        /// The area code of the location, without the national prefix.
        /// </summary>
        public readonly string CityCode;

        internal CallingLocation(Country pCountry, string pCityCode)
        {
            Country = pCountry;
            CityCode = pCityCode;
        }
    }

    /// <summary>
    /// Countries and dialing locations of the telephony system.
    /// </summary>
    public class LocationInformation
    {
        internal LocationInformation(Country[] pCountries, CallingLocation[] pCallingLocations)
        {
            Countries = pCountries;
            CallingLocations = pCallingLocations;
        }

        /// <summary>
        /// Every known country.
        /// </summary>
        public Country[] Countries { get; private set; }

        /// <summary>
        /// The dialing locations; the first is the current one.
        /// </summary>
        public CallingLocation[] CallingLocations { get; private set; }

        /// <summary>
        /// The country with the given calling code, or null.
        /// </summary>
        public Country GetCountryByCode(int pCountryCode)
        {
            return Array.Find(Countries, country => country.CountryCode == pCountryCode);
        }
    }

    /// <summary>
    /// Result of a number translation.
    /// </summary>
    public class NumberInfo
    {
        /// <summary>
        /// The number as it is dialed.
        /// </summary>
        public readonly string DialableNumber;

        /// <summary>
        /// The country the number leads to, or null when unknown.
        /// </summary>
        public readonly Country DestinationCountry;

        internal NumberInfo(string pDialableNumber, Country pDestinationCountry)
        {
            DialableNumber = pDialableNumber;
            DestinationCountry = pDestinationCountry;
        }
    }

    /// <summary>
    /// Parameters of a call to place.
    /// </summary>
    public class MakeCallParams
    {
        /// <summary>The number to call.</summary>
        public string TargetAddress;

        /// <summary>The number the call originates from.</summary>
        public string OriginationAddress;

        /// <summary>The bearer mode of the call.</summary>
        public BearerModes BearerMode;

        /// <summary>The media mode of the call.</summary>
        public MediaModes MediaMode;
    }
}
