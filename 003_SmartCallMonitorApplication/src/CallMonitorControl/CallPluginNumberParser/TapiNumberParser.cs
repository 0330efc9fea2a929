/*
 * Normalizes phone numbers and splits them into a country code, a national part and, for six
 * country codes, an area code and a local number, using the TAPI location data reached through
 * MonitorControl.TapiManagerInstance. A single lazily created instance is reached through
 * Instance, and its CurrentCallingLocation, MaxLengthInternalNumbers and GlobalPhonePrefix
 * properties are read during every parse. Both ParseNumber overloads take the same path.
 * ResolveNumber strips formatting, the global prefix is removed, and a leading "00" is matched
 * against the TAPI country list, with the configured calling location supplying the country
 * otherwise. HandleLocalAreaCodes then splits the national part. The Call overload writes into
 * CallInfo and the PhoneNumber overload into the PhoneNumber fields, while ParseOutgoingNumber
 * only normalizes a number and may prefix it for dialing out.
 */
#region Using Directives

using System;

using Jam.ExtensionMethods;

using JulMar.Atapi;

using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Localization;
using Country = JulMar.Atapi.Country;

#endregion
namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser
{
    /// <summary>
    /// Overrides ParseNumber(Call) from CallPluginNumberParser and adds a PhoneNumber overload, an
    /// outgoing formatter and ResolveNumber. All parsing settings live on the singleton, so
    /// changing CurrentCallingLocation, MaxLengthInternalNumbers or GlobalPhonePrefix affects every
    /// later call made through Instance.
    /// </summary>
    public class TapiNumberParser : CallPluginNumberParser
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private TapiNumberParser()
        {
            // The constructor is private, so Instance is the only way in. At this point
            // m_CurrentCallingLocation still holds its default 0, so the country code published to
            // CallMonitorManager.CurrentRegionInternationalPrefix comes from the first calling
            // location. If the TAPI manager or its location information is not available yet,
            // nothing is published, and because Instance caches the object this read does not run
            // again.
            try
            {
                if (MonitorControl.TapiManagerInstance != null && MonitorControl.TapiManagerInstance.LocationInformation != null)
                {
                    // The integer country code is published as its decimal string, for example 44
                    // as "44", with no "00" or "+" in front.
                    Int32 vInternationalCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[m_CurrentCallingLocation].Country.CountryCode;
                    CallMonitorManager.CurrentRegionInternationalPrefix = vInternationalCode.ToString();
                }
            }
            catch (IndexOutOfRangeException)
            {
                // This catch is reached when there is no calling location at the index used; it
                // only logs, construction still succeeds and CurrentRegionInternationalPrefix
                // keeps its previous value.
                DebugHelper.WriteLine("TapiNumberParser: No calling location configured.");
            }
            catch (Exception ex)
            {
                // Every other exception is also logged and swallowed, so construction itself never
                // throws.
                DebugHelper.WriteLine(ex);
            }

        }
        #endregion

        #region Fields
        //---------------------------------------------------------------------
        private static TapiNumberParser m_Instance;
        /// <summary>
        /// Index into LocationInformation.CallingLocations, tried first when a number carries no
        /// recognized international prefix. It is not range-checked here; when the index does not
        /// work, ParseNumber falls back to location 0.
        /// </summary>
        private Int32 m_CurrentCallingLocation;
        /// <summary>
        /// Backing field for GlobalPhonePrefix; it may be null until the getter first runs.
        /// </summary>
        private String m_GlobalPhonePrefix;
        #endregion

        #region Properties
        //---------------------------------------------------------------------
        /// <summary>
        /// Instance
        /// </summary>
        public static TapiNumberParser Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards, so the
                // constructor's read of the TAPI location data happens only once.
                if (m_Instance == null)
                {
                    m_Instance = new TapiNumberParser();
                }

                return m_Instance;
            }              
        }

        /// <summary>
        /// CurrentCallingLocation
        /// </summary>
        public Int32 CurrentCallingLocation
        {
            get { return m_CurrentCallingLocation; }
            set { m_CurrentCallingLocation = value; }
        }

        /// <summary>
        /// MaxLengthInternalNumbers
        /// </summary>
        public Int32 MaxLengthInternalNumbers { get; set; }

        /// <summary>
        /// GlobalPhonePrefix
        /// </summary>
        public String GlobalPhonePrefix
        {
            // A null prefix is replaced by an empty string and stored, so ParseNumber can call
            // Trim and StartsWith on it without a null check. Setting null only brings back that
            // empty default on the next read.
            get {return m_GlobalPhonePrefix ?? (m_GlobalPhonePrefix = String.Empty); }
            set { m_GlobalPhonePrefix = value; }
        }
        #endregion

        #region Public methods

        //---------------------------------------------------------------------
        /// <summary>
        /// ParseNumber
        /// </summary>
        public override Boolean ParseNumber(Call pCall)
        {
            // Both results start empty. An empty vInternationalPrefix is what later selects the
            // configured-location branch.
            String vRegionCodeAndLocalNumber = String.Empty;
            String vInternationalPrefix = String.Empty;
            
            // resolve number before parsing (must not contain '(0)')
            pCall.CallInfo.CalledNumber = ResolveNumber(pCall.CallInfo.CalledNumber);

            // if Global phone prefix is set, remove this prefix befor processing
            GlobalPhonePrefix = GlobalPhonePrefix.Trim();
            // StartsWith with an empty prefix is true, but Substring(0, length) then returns the
            // whole number, so an unset prefix leaves the number unchanged. The prefix is removed
            // before the "00" test: with prefix "0", the number "00441234" becomes "0441234" and
            // is no longer handled as international.
            if (pCall.CallInfo.CalledNumber.StartsWith(GlobalPhonePrefix))
            {
                // A number that is no longer than the prefix is kept as it is rather than reduced
                // to an empty string. With prefix "0", "0301234" becomes "301234", but a number of
                // just "0" stays "0".
                if (pCall.CallInfo.CalledNumber.Length > GlobalPhonePrefix.Length)
                {
                    pCall.CallInfo.CalledNumber = pCall.CallInfo.CalledNumber.Substring(GlobalPhonePrefix.Length, pCall.CallInfo.CalledNumber.Length - GlobalPhonePrefix.Length);
                }
            }

            // check if it is an international number 
            if (pCall.CallInfo.CalledNumber.StartsWith("00"))
            {
                #region international
                DebugHelper.WriteLine("TapiNumberParser: CalledNumber starts with international country prefix.");
                
                // vPos skips the two leading zeros, so the country code is read from index 2
                // onward.
                Int32 vPos = 2; // 00 prefix 
                Boolean vCountryFound = false;

                try
                {
                    // is the prefix a country code?
                    var countries = MonitorControl.TapiManagerInstance.LocationInformation.Countries;
                    // Countries are tried in array order and the first matching code wins. The
                    // order of the TAPI country list therefore decides between codes where one is
                    // the start of another.
                    for (Int32 i = 0; i < countries.Length; i++)
                    {
                        Country vCountry = countries[i];
                        // vInternationalPrefix is overwritten for every country that is tried. If the
                        // search ends without a match, or is cut short by an exception,
                        // vInternationalPrefix holds the last country code tried and is not empty. The
                        // configured-location fallback below is then skipped.
                        vInternationalPrefix = vCountry.CountryCode.ToString();

                        //1 - 3 Stellen vom Number String holen und vergleichen
                        for (Int32 vCountryLength = 1; vCountryLength <= 3; vCountryLength++)
                        {
                            // Substring throws ArgumentOutOfRangeException when the number has
                            // fewer than vPos + vCountryLength characters. The outer catch handles
                            // this and ends the whole country search, so a short "00" number keeps
                            // whatever vInternationalPrefix was last set to.
                            if (pCall.CallInfo.CalledNumber.Substring(vPos, vCountryLength) != vInternationalPrefix)
                            {
                                // Each length from 1 to 3 is compared with the whole code string,
                                // so only the length equal to the code's digit count can match.
                                // For example, "00441234567" with country 44 fails at length 1
                                // ("4") and matches at length 2 ("44"). The remainder after index
                                // 4 is then "1234567".
                                continue;
                            }

                            //Restliche Nummer holen
                            vRegionCodeAndLocalNumber = pCall.CallInfo.CalledNumber.Substring(vPos + vCountryLength);

                            // sond. US und CAN
                            if (vInternationalPrefix != "1")
                            {
                                // For every matched code other than 1, a leading 0 is added to the
                                // remainder, giving the national form that HandleLocalAreaCodes
                                // expects when it drops one leading zero. In the example,
                                // "1234567" becomes "01234567". A remainder that already starts
                                // with 0 is left alone.
                                if (!vRegionCodeAndLocalNumber.StartsWith("0"))
                                {
                                    vRegionCodeAndLocalNumber = "0" + vRegionCodeAndLocalNumber;
                                }
                            }

                            DebugHelper.WriteLine("TapiNumberParser: Country with country code " + vInternationalPrefix + " found.");
                            // The flag is set before the inner loop is left, so the outer loop
                            // also stops at this country.
                            vCountryFound = true;
                            break;
                        }

                        if (vCountryFound)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A missing TapiManagerInstance or LocationInformation also ends up here and
                    // is only logged. Parsing then continues with whatever the two local results
                    // hold at that moment.
                    DebugHelper.WriteLine(ex);
                }
                #endregion
            }

            // check configured location
            // skip if we already found a country code in the international check.
            if (String.IsNullOrEmpty(vInternationalPrefix))
            {
                #region Identify calling location
                // The country code is resolved in three steps: the location at
                // CurrentCallingLocation, then location 0, then the fixed code in the inner catch.
                // After this region vInternationalPrefix is therefore never empty.
                Boolean vCurrentException = false;
                DebugHelper.WriteLine("TapiNumberParser: using configured location");

                try
                {
                    Int32 vCountryCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[CurrentCallingLocation].Country.CountryCode;
                    vInternationalPrefix = vCountryCode.ToString();
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine("TapiNumberParser: configured location failed, using first value");
                    // Any exception counts here, including an out-of-range CurrentCallingLocation
                    // or a null TapiManagerInstance.
                    vCurrentException = true;
                }

                if (vCurrentException)
                {
                    // configured location did not work, try first location
                    DebugHelper.WriteLine("TapiNumberParser: using first location");
                    try
                    {
                        Int32 vCountryCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[0].Country.CountryCode;
                        vInternationalPrefix = vCountryCode.ToString();
                    }
                    catch (Exception ex2)
                    {
                        DebugHelper.WriteLine("TapiNumberParser: first location failed, using fix value");
                        vInternationalPrefix = "49"; // set Germany as default Location
                    }
                }
                #endregion

                DebugHelper.WriteLine("TapiNumberParser: Location: " + vInternationalPrefix);

                // handle national caller
                vRegionCodeAndLocalNumber = pCall.CallInfo.CalledNumber;
                // Only "00" followed directly by this same country code is stripped; any other
                // number, such as "0301234", is kept unchanged. For example, prefix "49" and
                // "0049301234" give "301234", without the national 0 that the international branch
                // adds.
                if (vRegionCodeAndLocalNumber.StartsWith("00" + vInternationalPrefix))
                {
                    vRegionCodeAndLocalNumber = vRegionCodeAndLocalNumber.Substring(2 + vInternationalPrefix.Length);
                }
            }

            // save country code, area code and number
            pCall.CallInfo.InternationalPrefix = vInternationalPrefix;
            // Both CallInfo fields are overwritten on every call before HandleLocalAreaCodes reads
            // them. The area split works on this RegionCodeAndLocalNumber.
            pCall.CallInfo.RegionCodeAndLocalNumber = vRegionCodeAndLocalNumber;

            HandleLocalAreaCodes(pCall);
            
            // Returns true on every path that completes. Problems show up only in the debug log
            // and as empty or partly filled CallInfo fields.
            return true;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// ParseNumber
        /// </summary>
        public Boolean ParseNumber(PhoneNumber pNumber)
        {
            // Same steps as the Call overload, but this one rewrites pNumber.Number and also fills
            // RegionCodeAndLocalNumberWithoutZero, which has no CallInfo counterpart.
            String vRegionCodeAndLocalNumber = String.Empty;
            String vInternationalPrefix = String.Empty;

            // resolve number before parsing (must not contain '(0)')
            pNumber.Number = ResolveNumber(pNumber.Number);

           // if Global phone prefix is set, remove this prefix befor processing
            GlobalPhonePrefix = GlobalPhonePrefix.Trim();
            if (pNumber.Number.StartsWith(GlobalPhonePrefix))
            {
                if (pNumber.Number.Length > GlobalPhonePrefix.Length)
                {
                    pNumber.Number = pNumber.Number.Substring(GlobalPhonePrefix.Length, pNumber.Number.Length - GlobalPhonePrefix.Length);
                }
            }

            // check if it is an international number 
            if (pNumber.Number.StartsWith("00"))
            {
                #region international
                DebugHelper.WriteLine("TapiNumberParser: CalledNumber starts with international country prefix.");

                Int32 vPos = 2; // 00 prefix 
                Boolean vCountryFound = false;

                try
                {
                    // is the prefix a country code?
                    var countries = MonitorControl.TapiManagerInstance.LocationInformation.Countries;
                    for (Int32 i = 0; i < countries.Length; i++)
                    {
                        Country vCountry = countries[i];
                        vInternationalPrefix = vCountry.CountryCode.ToString();

                        //1 - 3 Stellen vom Number String holen und vergleichen
                        for (Int32 vCountryLength = 1; vCountryLength <= 3; vCountryLength++)
                        {
                            if (pNumber.Number.Substring(vPos, vCountryLength) != vInternationalPrefix)
                            {
                                continue;
                            }

                            //Restliche Nummer holen
                            vRegionCodeAndLocalNumber = pNumber.Number.Substring(vPos + vCountryLength);

                            // sond. US und CAN
                            if (vInternationalPrefix != "1")
                            {
                                if (!vRegionCodeAndLocalNumber.StartsWith("0"))
                                {
                                    vRegionCodeAndLocalNumber = "0" + vRegionCodeAndLocalNumber;
                                }
                            }

                            DebugHelper.WriteLine("TapiNumberParser: Country with country code " + vInternationalPrefix + " found.");
                            vCountryFound = true;
                            break;
                        }

                        if (vCountryFound)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex);
                }
                #endregion
            }

            // check configured location
            // skip if we already found a country code in the international check.
            if (String.IsNullOrEmpty(vInternationalPrefix))
            {
                #region Identify calling location
                Boolean vCurrentException = false;
                DebugHelper.WriteLine("TapiNumberParser: using configured location");

                try
                {
                    Int32 vCountryCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[CurrentCallingLocation].Country.CountryCode;
                    vInternationalPrefix = vCountryCode.ToString();
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine("TapiNumberParser: configured location failed, using first value");
                    vCurrentException = true;
                }

                if (vCurrentException)
                {
                    // configured location did not work, try first location
                    DebugHelper.WriteLine("TapiNumberParser: using first location");
                    try
                    {
                        Int32 vCountryCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[0].Country.CountryCode;
                        vInternationalPrefix = vCountryCode.ToString();
                    }
                    catch (Exception ex2)
                    {
                        DebugHelper.WriteLine("TapiNumberParser: first location failed, using fix value");
                        vInternationalPrefix = "49"; // set Germany as default Location
                    }
                }
                #endregion

                DebugHelper.WriteLine("TapiNumberParser: Location: " + vInternationalPrefix);

                // handle national caller
                vRegionCodeAndLocalNumber = pNumber.Number;
                if (vRegionCodeAndLocalNumber.StartsWith("00" + vInternationalPrefix))
                {
                    vRegionCodeAndLocalNumber = vRegionCodeAndLocalNumber.Substring(2 + vInternationalPrefix.Length);
                }
            }

            // save area code into number
            pNumber.RegionCodeAndLocalNumber = vRegionCodeAndLocalNumber;
            // The zero-less form drops exactly one leading 0, so "01234567" gives "1234567". For
            // code 1 the remainder gets no added 0 and is copied unchanged.
            if (vRegionCodeAndLocalNumber.StartsWith("0"))
            {
                pNumber.RegionCodeAndLocalNumberWithoutZero = vRegionCodeAndLocalNumber.Substring(1);
            }
            else
            {
                pNumber.RegionCodeAndLocalNumberWithoutZero = vRegionCodeAndLocalNumber;
            }

            // InternationalCode has to be set before HandleLocalAreaCodes runs, because that
            // method switches on it.
            pNumber.InternationalCode = vInternationalPrefix;
            HandleLocalAreaCodes(pNumber);

            return true;
        }


        private void HandleLocalAreaCodes(Call pCall)
        {
            // Nothing is split for an empty CalledNumber. InternationalPrefix and
            // RegionCodeAndLocalNumber keep what ParseNumber wrote.
            if (pCall.CallInfo.CalledNumber.IsNullOrEmpty())
            {
                return;
            }

            String vCountryCode = pCall.CallInfo.InternationalPrefix;
            // Only the six listed codes get an area split; for any other code, LocalAreaCode and
            // LocalCode are left untouched.
            switch (vCountryCode)
            {
                #region Special handling for 49 44 43 41 31 1
                case "49": // Germany 
                case "44": // United Kingdom  
                case "43": // Austria
                case "41":  // Switzerland
                case "31":  // Holland
                case "1":
                    // A national-form number is looked up without its leading 0. For example,
                    // "0301234567" is looked up as "301234567". If the helper returns area code
                    // "30", LocalCode is the text after "030", which is "1234567"; the +1 accounts
                    // for the 0.
                    if (pCall.CallInfo.RegionCodeAndLocalNumber.StartsWith("0"))
                    {
                        LocalAreaInfo vInfo = LocalAreaHelper.GetLocalAreaInfo(pCall.CallInfo.RegionCodeAndLocalNumber.Substring(1, pCall.CallInfo.RegionCodeAndLocalNumber.Length - 1), pCall.CallInfo.InternationalPrefix);
                        if (vInfo != null)
                        {
                            pCall.CallInfo.LocalAreaCode = vInfo.LocalAreaCode;
                            pCall.CallInfo.LocalCode = pCall.CallInfo.RegionCodeAndLocalNumber.Substring(pCall.CallInfo.LocalAreaCode.Length+1);
                            DebugHelper.WriteLine("TapiNumberParser: Local info found for number: LocalAreaCode = " + pCall.CallInfo.LocalAreaCode + ", LocalCode = " + pCall.CallInfo.LocalCode);
                            return;
                        }
                        // If the lookup fails for a 0-prefixed number, no other split is tried and
                        // the area fields stay as they were.
                        break;
                    }

                    // Numbers no longer than MaxLengthInternalNumbers count as internal and are
                    // left unsplit. While that property is still 0, only an empty string counts as
                    // internal.
                    if (pCall.CallInfo.RegionCodeAndLocalNumber.Length <= MaxLengthInternalNumbers)
                    {
                        break;
                    }
                    Boolean vUseLocalAreaCode = false; 
                    LocalAreaInfo vLocalAreaInfo = LocalAreaHelper.GetLocalAreaInfo(pCall.CallInfo.RegionCodeAndLocalNumber, pCall.CallInfo.InternationalPrefix);
                    if (vLocalAreaInfo != null)
                    {
                        vUseLocalAreaCode = true;
                        // A match is dropped when what remains after the area code would be short
                        // enough to be an internal number. With a maximum of 4, "301234567" and
                        // area "30" leave 7 digits, so the match is used and LocalCode becomes
                        // "1234567". With "301234", only 4 digits remain and the match is dropped.
                        if (pCall.CallInfo.RegionCodeAndLocalNumber.Length - vLocalAreaInfo.LocalAreaCode.Length <= MaxLengthInternalNumbers)
                        {
                            vUseLocalAreaCode = false;
                        }
                    }

                    if (vUseLocalAreaCode)
                    {
                        pCall.CallInfo.LocalAreaCode = vLocalAreaInfo.LocalAreaCode;
                        pCall.CallInfo.LocalCode = pCall.CallInfo.RegionCodeAndLocalNumber.Substring(pCall.CallInfo.LocalAreaCode.Length);
                        DebugHelper.WriteLine("TapiNumberParser: Local info found for number: LocalAreaCode = " + pCall.CallInfo.LocalAreaCode + ", LocalCode = " + pCall.CallInfo.LocalCode);
                        return;
                    }

                    // Numbers of ten or more digits without a usable area match are left unsplit.
                    if (pCall.CallInfo.RegionCodeAndLocalNumber.Length >= 10)
                    {
                        break;
                    }

                    // For code 1 no local area code is filled in.
                    if (pCall.CallInfo.InternationalPrefix != "1")
                    {
                        try
                        {
                            if (MonitorControl.TapiManagerInstance != null && MonitorControl.TapiManagerInstance.LocationInformation != null)
                            {
                                // The local area comes from calling location 0, not from
                                // CurrentCallingLocation, and only when the number's country
                                // equals that location's country.
                                if (pCall.CallInfo.InternationalPrefix == MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[0].Country.CountryCode.ToString())
                                {
                                    String vLocAreaCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[0].CityCode;
                                    // CityCode may be stored with or without a leading 0. Both
                                    // branches add a 0 to RegionCodeAndLocalNumber when it is
                                    // missing and store LocalAreaCode without one. For example,
                                    // CityCode "30" or "030" with CalledNumber "1234" gives
                                    // "0301234" and area code "30", and the whole CalledNumber
                                    // becomes LocalCode.
                                    if (!vLocAreaCode.StartsWith("0"))
                                    {
                                        pCall.CallInfo.RegionCodeAndLocalNumber = "0" + vLocAreaCode + pCall.CallInfo.CalledNumber;
                                        pCall.CallInfo.LocalAreaCode = vLocAreaCode;
                                    }
                                    else
                                    {
                                        pCall.CallInfo.RegionCodeAndLocalNumber = vLocAreaCode + pCall.CallInfo.CalledNumber;
                                        pCall.CallInfo.LocalAreaCode = vLocAreaCode.Substring(1);
                                    }
                                    pCall.CallInfo.LocalCode = pCall.CallInfo.CalledNumber;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DebugHelper.WriteLine(ex);
                            // Any failure, such as having no calling location at index 0, clears
                            // all three results, so no partly built split remains.
                            pCall.CallInfo.RegionCodeAndLocalNumber = String.Empty;
                            pCall.CallInfo.LocalAreaCode = String.Empty;
                            pCall.CallInfo.LocalCode = String.Empty;
                        }
                    }
                    break;
                #endregion
            }
        }

        private void HandleLocalAreaCodes(PhoneNumber pNumber)
        {
            // Unlike the Call variant, a failed lookup for a 0-prefixed number does not end
            // processing here; it goes on to the checks below. Results that stay unsplit also have
            // their fields cleared or overwritten rather than left unchanged.
            if (pNumber.Number.IsNullOrEmpty())
            {
                return;
            }

            LocalAreaInfo vInfo;
            String vCountryCode = pNumber.InternationalCode;
            switch (vCountryCode)
            {
                #region Special handling for 49 44 43 41 31 1
                case "49": // Germany 
                case "44": // United Kingdom  
                case "43": // Austria
                case "41": // Switzerland 
                case "31":  // Holland 
                case "1":
                    // vInfo is reset so that the check below only sees a result from the
                    // 0-prefixed lookup.
                    vInfo = null;
                    if (pNumber.RegionCodeAndLocalNumber.StartsWith("0"))
                    {
                        vInfo = LocalAreaHelper.GetLocalAreaInfo(pNumber.RegionCodeAndLocalNumber.Substring(1, pNumber.RegionCodeAndLocalNumber.Length - 1), pNumber.InternationalCode);
                        if (vInfo != null)
                        {
                            pNumber.AreaCode = vInfo.LocalAreaCode;
                            pNumber.LocalNumber = pNumber.RegionCodeAndLocalNumber.Substring(pNumber.AreaCode.Length + 1);

                            DebugHelper.WriteLine("TapiNumberParser: Local info found for number: LocalAreaCode = " + pNumber.AreaCode + ", LocalCode = " + pNumber.LocalNumber);
                        }
                    }
                    if (vInfo != null)
                    {
                        break;
                    }

                    // An internal number keeps the whole Number as its LocalNumber, and every
                    // area-related field is cleared.
                    if (pNumber.RegionCodeAndLocalNumber.Length <= MaxLengthInternalNumbers)
                    {
                        pNumber.LocalNumber = pNumber.Number;
                        pNumber.AreaCode = String.Empty;
                        pNumber.RegionCodeAndLocalNumber = String.Empty;
                        pNumber.RegionCodeAndLocalNumberWithoutZero = String.Empty;
                        break;
                    }

                    Boolean vUseLocalAreaCode = false;
                    vInfo = LocalAreaHelper.GetLocalAreaInfo(pNumber.RegionCodeAndLocalNumber, pNumber.InternationalCode);
                    if (vInfo != null)
                    {
                        vUseLocalAreaCode = true;
                        // This uses the same rule as the Call variant: the area match is dropped
                        // when the remainder would fit MaxLengthInternalNumbers.
                        if (pNumber.RegionCodeAndLocalNumber.Length - vInfo.LocalAreaCode.Length <= MaxLengthInternalNumbers)
                        {
                            vUseLocalAreaCode = false;
                        }
                    }
                    
                    if (vUseLocalAreaCode)
                    {
                        pNumber.AreaCode = vInfo.LocalAreaCode;
                        pNumber.LocalNumber = pNumber.RegionCodeAndLocalNumber.Substring(pNumber.AreaCode.Length);
                        DebugHelper.WriteLine("TapiNumberParser: Local info found for number: LocalAreaCode = " + pNumber.AreaCode + ", LocalCode = " + pNumber.LocalNumber);
                        return;
                    }

                    // Besides the ten-digit rule of the Call variant, numbers with code 1 and
                    // numbers whose Number starts with 0 also end here, with every split field
                    // cleared.
                    if (pNumber.RegionCodeAndLocalNumber.Length >= 10 || pNumber.InternationalCode == "1" || pNumber.Number.StartsWith("0"))
                    {
                        pNumber.LocalNumber = String.Empty;
                        pNumber.AreaCode = String.Empty;
                        pNumber.RegionCodeAndLocalNumber = String.Empty;
                        pNumber.RegionCodeAndLocalNumberWithoutZero = String.Empty;
                        return;
                    }

                    try
                    {
                        if (MonitorControl.TapiManagerInstance != null && MonitorControl.TapiManagerInstance.LocationInformation != null)
                        {
                            if (pNumber.InternationalCode == MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[0].Country.CountryCode.ToString())
                            {
                                String vLocAreaCode = MonitorControl.TapiManagerInstance.LocationInformation.CallingLocations[0].CityCode;
                                // Both branches keep the three forms consistent. For example,
                                // CityCode "30" or "030" with Number "1234" gives
                                // RegionCodeAndLocalNumber "0301234",
                                // RegionCodeAndLocalNumberWithoutZero "301234" and AreaCode "30".
                                if (!vLocAreaCode.StartsWith("0"))
                                {
                                    pNumber.RegionCodeAndLocalNumber = "0" + vLocAreaCode + pNumber.Number;
                                    pNumber.RegionCodeAndLocalNumberWithoutZero = vLocAreaCode + pNumber.Number;
                                    pNumber.AreaCode = vLocAreaCode;
                                }
                                else
                                {
                                    pNumber.RegionCodeAndLocalNumber = vLocAreaCode + pNumber.Number;
                                    pNumber.AreaCode = vLocAreaCode.Substring(1);
                                    pNumber.RegionCodeAndLocalNumberWithoutZero = pNumber.AreaCode + pNumber.Number;
                                }
                                pNumber.LocalNumber = pNumber.Number;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading location 0 clears all four split fields.
                        DebugHelper.WriteLine(ex);
                        pNumber.LocalNumber = String.Empty;
                        pNumber.AreaCode = String.Empty;
                        pNumber.RegionCodeAndLocalNumber = String.Empty;
                        pNumber.RegionCodeAndLocalNumberWithoutZero = String.Empty;
                    }
                    // If the country does not match location 0, the fields ParseNumber set stay as
                    // they are.
                    break;
                #endregion
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// ParseOutgoingNumber
        /// </summary>
        public String ParseOutgoingNumber(Call pCall)
        {
            // The normalized number is written back to CalledNumber first, so the call object is
            // changed as a side effect of formatting.
            pCall.CallInfo.CalledNumber = ResolveNumber(pCall.CallInfo.CalledNumber);
            // PhonePrefixToAddForOutgoing is added only when it is set and the number is longer
            // than MaxLengthInternalNumbers. With prefix "0" and a maximum of 4, "0301234" becomes
            // "00301234" while "123" stays "123".
            return CallMonitorManager.Instance.PhonePrefixToAddForOutgoing.IsNullOrEmpty() || pCall.CallInfo.CalledNumber.Length <= MaxLengthInternalNumbers 
                    ? pCall.CallInfo.CalledNumber 
                    : CallMonitorManager.Instance.PhonePrefixToAddForOutgoing + pCall.CallInfo.CalledNumber;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// ResolveNumber
        /// </summary>
        public String ResolveNumber(String pNumber)
        {
            // "(0)" has to be removed first; otherwise the separate "(" and ")" removals would
            // leave the 0 in place. For example, "+49 (0)30 1234-5" becomes "+49 30 1234-5", then
            // loses the "-" and the spaces to become "+493012345", and the final "+" to "00" step
            // gives "00493012345". Because "+" is replaced last, a "+" anywhere in the string
            // becomes "00".
            return pNumber.Replace("(0)", String.Empty).Replace("/", String.Empty).Replace("(", String.Empty).Replace(")", String.Empty).Replace("-", String.Empty).Replace(" ", String.Empty).Replace("+","00");
        }
        #endregion
    }
}
