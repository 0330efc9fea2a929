/*
 * Settings for online caller lookup: a description, an international prefix, the service URL, a
 * decimal timeout and one pattern string per contact field to pull from the result. A static class
 * also holds the display names of the supported lookup services.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online
{

    /// <summary>
    /// None of its members carry UserScopedSetting, unlike the other settings interfaces.
    /// </summary>
    public interface IOnlinePlugInSetting : ILookUpPlugInSettingBase
    {

        string OnlinePlugInSettingSpecificDescription { get; set; }

        #region OnlinePlugIn Properties

        string Plugin_Online_InternationalPrefix { get; set; }

        string Plugin_Online_Url { get; set; }

        /// <summary>
        /// The timeout is a decimal, so a caller must convert it before passing it to an API that
        /// takes an integer.
        /// </summary>
        decimal Plugin_Online_Timeout { get; set; }

        /// <summary>
        /// Each Pattern member holds the text used to pull one field, here the first name, from the
        /// service's response.
        /// </summary>
        string Plugin_Online_Pattern_FirstName { get; set; }

        string Plugin_Online_Pattern_LastName { get; set; }

        string Plugin_Online_Pattern_Street { get; set; }

        string Plugin_Online_Pattern_Company { get; set; }

        string Plugin_Online_Pattern_CityRegionCode { get; set; }

        string Plugin_Online_Pattern_CityName { get; set; }

        string Plugin_Online_Pattern_PhoneRegion { get; set; }

        string Plugin_Online_Pattern_PhoneLocal { get; set; }
        #endregion
    }

    /// <summary>
    /// String constants naming the supported online lookup services, which code can compare against
    /// instead of repeating the literals.
    /// </summary>
    public static class OnlinePlugInServices
    {
        public const string cOertlicheName = @"dasOertliche.de";
        public const string cTelLocalChName = @"tel.local.ch";
        public const string cTelefonAbcName = @"telefonabc.at";
        public const string cGevondenName = @"www.gevonden.cc";
    }
}
