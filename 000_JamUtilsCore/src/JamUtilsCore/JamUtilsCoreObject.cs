using System;
using System.Configuration;
using System.Globalization;

namespace Jam.JamUtilsCore
{
    /// <summary>
    /// The maker's company data. Addresses come from the application settings
    /// (appSettings keys "Jam.Homepage" and "Jam.MailDomain") and point at this machine when unset.
    /// </summary>
    public static class JamUtilsCoreObject
    {
        /// <summary>
        /// Homepage used when the setting "Jam.Homepage" is missing.
        /// </summary>
        private const string cDefaultHomepage = "http://127.0.0.1/";

        /// <summary>
        /// Mail domain used when the setting "Jam.MailDomain" is missing.
        /// </summary>
        private const string cDefaultMailDomain = "localhost";

        /// <summary>
        /// The copyright line.
        /// </summary>
        public static string Copyright
        {
            get { return String.Format(CultureInfo.CurrentCulture, "Copyright © {0} JAM Software", DateTime.Now.Year); }
        }

        /// <summary>
        /// The absolute address of the maker's homepage, ending with "/".
        /// </summary>
        public static string Homepage
        {
            get
            {
                string lHomepage = ReadSetting("Jam.Homepage", cDefaultHomepage);

                return lHomepage.EndsWith("/", StringComparison.Ordinal) ? lHomepage : lHomepage + "/";
            }
        }

        /// <summary>
        /// The address of the ordering pages.
        /// </summary>
        public static string Ordering
        {
            get { return Homepage + "customers/prices.php"; }
        }

        /// <summary>
        /// The mail address of the support.
        /// </summary>
        public static string SupportAddress
        {
            get { return "support@" + MailDomain; }
        }

        /// <summary>
        /// The domain of the maker's mail addresses.
        /// </summary>
        internal static string MailDomain
        {
            get { return ReadSetting("Jam.MailDomain", cDefaultMailDomain); }
        }

        /// <summary>
        /// Reads an appSettings value of the running program.
        /// </summary>
        /// <param name="pKey">The key of the value.</param>
        /// <param name="pDefault">The value used when the key is missing or empty.</param>
        /// <returns>The value.</returns>
        internal static string ReadSetting(string pKey, string pDefault)
        {
            string lValue = null;

            try
            {
                lValue = ConfigurationManager.AppSettings[pKey];
            }
            catch (ConfigurationErrorsException)
            {
            }

            return String.IsNullOrEmpty(lValue) ? pDefault : lValue;
        }
    }
}
