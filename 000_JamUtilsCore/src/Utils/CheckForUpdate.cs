using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using Jam.IO;
using Jam.JamUtilsCore;

namespace Jam.Utils
{
    /// <summary>
    /// Checks for a newer version of the product, downloads and starts its installer.
    /// The update address comes from the appSettings key "Jam.UpdateCheckUrl"; without it no check is made.
    /// The address answers a GET request (parameters product, version, qa) with lines "key=value":
    /// version (required), download (installer address), site (download page), minimumOsVersion.
    /// </summary>
    public class CheckForUpdate
    {
        #region constants

        /// <summary>
        /// The appSettings key of the update address.
        /// </summary>
        private const string cUpdateUrlSetting = "Jam.UpdateCheckUrl";

        /// <summary>
        /// Days between two automatic checks.
        /// </summary>
        private const int cAutomaticCheckIntervalDays = 7;

        /// <summary>
        /// File in the product folder that keeps the automatic check state.
        /// </summary>
        private const string cStateFileName = "CheckForUpdate.txt";

        #endregion

        #region fields

        /// <summary>
        /// The client that downloads the installer.
        /// </summary>
        private readonly WebClient m_DownloadClient = new WebClient();

        /// <summary>
        /// Address of the installer.
        /// </summary>
        private string m_DownloadUrl;

        /// <summary>
        /// Address of the download page.
        /// </summary>
        private string m_SiteUrl;

        #endregion

        #region properties

        /// <summary>
        /// Whether automatic checks are made; kept in the product folder.
        /// </summary>
        public static bool AutomaticChecksEnabled
        {
            get
            {
                string lValue;
                return !ReadState().TryGetValue("enabled", out lValue) || !String.Equals(lValue, "false", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                Dictionary<string, string> lState = ReadState();
                lState["enabled"] = value ? "true" : "false";
                WriteState(lState);
            }
        }

        /// <summary>
        /// True when the server offers a newer version than the running one.
        /// </summary>
        public bool IsUpdateAvailable { get; private set; }

        /// <summary>
        /// True when the new version runs on this operating system.
        /// </summary>
        public bool IsOperatingSystemSupported { get; private set; }

        /// <summary>
        /// The newest version offered by the server.
        /// </summary>
        public Version NewVersion { get; private set; }

        /// <summary>
        /// The client that downloads the installer; callers follow its progress and may cancel it.
        /// </summary>
        public WebClient DownloadClient
        {
            get { return m_DownloadClient; }
        }

        /// <summary>
        /// Where the installer is stored: the temp folder, "&lt;Product&gt;-Full.exe" for the professional edition, else "&lt;Product&gt;-Demo.exe".
        /// </summary>
        private static string InstallerPath
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), String.Format(CultureInfo.InvariantCulture, CoreObject.ProductType == ProductType.Professional ? "{0}-Full.exe" : "{0}-Demo.exe", CoreObject.Product));
            }
        }

        /// <summary>
        /// The update address from the settings, or an empty string.
        /// </summary>
        private static string UpdateUrl
        {
            get { return JamUtilsCoreObject.ReadSetting(cUpdateUrlSetting, String.Empty); }
        }

        #endregion

        #region methods

        /// <summary>
        /// Asks the update address for the newest version.
        /// </summary>
        /// <param name="pOption">The update channel.</param>
        /// <returns>The result of the check.</returns>
        public static CheckForUpdate Check(CheckForUpdateQaOption pOption = CheckForUpdateQaOption.NoSpecialKeyDown)
        {
            string lUpdateUrl = UpdateUrl;

            if (String.IsNullOrEmpty(lUpdateUrl))
                throw new InvalidOperationException("No update address is set (appSettings key " + cUpdateUrlSetting + ").");

            Version lCurrent = CoreObject.Version ?? new Version(0, 0);
            string lQuery = String.Format(CultureInfo.InvariantCulture, "{0}product={1}&version={2}&qa={3}",
                                          lUpdateUrl.Contains("?") ? "&" : "?",
                                          Uri.EscapeDataString(CoreObject.Current.ProductVarName ?? CoreObject.Product ?? String.Empty),
                                          Uri.EscapeDataString(lCurrent.ToString()),
                                          pOption);
            string lAnswer;

            using (WebClient lClient = new WebClient())
            {
                lAnswer = lClient.DownloadString(lUpdateUrl + lQuery);
            }

            Dictionary<string, string> lValues = ParseLines(lAnswer);
            string lVersion;

            if (!lValues.TryGetValue("version", out lVersion))
                throw new InvalidDataException("The update answer holds no version.");

            CheckForUpdate lResult = new CheckForUpdate();
            lResult.NewVersion = new Version(lVersion);
            lResult.IsUpdateAvailable = lResult.NewVersion > lCurrent;
            lValues.TryGetValue("download", out lResult.m_DownloadUrl);
            lValues.TryGetValue("site", out lResult.m_SiteUrl);

            string lMinimumOs;
            lResult.IsOperatingSystemSupported = !lValues.TryGetValue("minimumOsVersion", out lMinimumOs) || Environment.OSVersion.Version >= new Version(lMinimumOs);

            Dictionary<string, string> lState = ReadState();
            lState["lastCheck"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            WriteState(lState);

            return lResult;
        }

        /// <summary>
        /// True when automatic checks are on, an update address is set and the last check is a week or more ago.
        /// </summary>
        /// <returns>Whether to check now.</returns>
        public static bool IsAutomaticCheckDue()
        {
            if (!AutomaticChecksEnabled || String.IsNullOrEmpty(UpdateUrl))
                return false;

            string lValue;
            DateTime lLastCheck;

            if (!ReadState().TryGetValue("lastCheck", out lValue) || !DateTime.TryParse(lValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lLastCheck))
                return true;

            return DateTime.UtcNow - lLastCheck.ToUniversalTime() >= TimeSpan.FromDays(cAutomaticCheckIntervalDays);
        }

        /// <summary>
        /// Opens the download page in the browser (the product page when the server named none).
        /// </summary>
        public void VisitSite()
        {
            Files.ExecUrl(String.IsNullOrEmpty(m_SiteUrl) ? CoreObject.ProductPage : m_SiteUrl);
        }

        /// <summary>
        /// Gets a licence key for the new major version. No licensing layer is present, so this always fails.
        /// </summary>
        /// <param name="pPassword">The customer's password.</param>
        /// <returns>Never returns.</returns>
        public string GetNewLicenseKey(string pPassword)
        {
            throw new NotSupportedException("No licensing layer is present; no licence key can be obtained.");
        }

        /// <summary>
        /// Starts downloading the installer to <see cref="InstallerPath"/>; progress and completion are reported by <see cref="DownloadClient"/>.
        /// </summary>
        /// <param name="pNewKey">The licence key of the new version, or null.</param>
        public void DownloadNewVersionAsync(string pNewKey)
        {
            if (String.IsNullOrEmpty(m_DownloadUrl))
                throw new InvalidOperationException("The update answer named no installer address.");

            m_DownloadClient.DownloadFileAsync(new Uri(m_DownloadUrl), InstallerPath);
        }

        /// <summary>
        /// Runs the downloaded installer, handing it the new licence key when there is one.
        /// </summary>
        /// <param name="pNewKey">The licence key of the new version, or null.</param>
        public void StartInstallation(string pNewKey)
        {
            ProcessStartInfo lStartInfo = new ProcessStartInfo(InstallerPath) { UseShellExecute = true };

            if (!String.IsNullOrEmpty(pNewKey))
                lStartInfo.Arguments = "\"" + pNewKey + "\"";

            using (Process.Start(lStartInfo))
            {
            }
        }

        /// <summary>
        /// Splits "key=value" lines.
        /// </summary>
        private static Dictionary<string, string> ParseLines(string pText)
        {
            Dictionary<string, string> lValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (string lLine in (pText ?? String.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int lIndex = lLine.IndexOf('=');
                if (lIndex > 0)
                    lValues[lLine.Substring(0, lIndex).Trim()] = lLine.Substring(lIndex + 1).Trim();
            }

            return lValues;
        }

        /// <summary>
        /// Reads the automatic check state from the product folder.
        /// </summary>
        private static Dictionary<string, string> ReadState()
        {
            string lFile = Path.Combine(Paths.GetProductPath(Environment.SpecialFolder.ApplicationData), cStateFileName);

            return ParseLines(File.Exists(lFile) ? File.ReadAllText(lFile) : null);
        }

        /// <summary>
        /// Writes the automatic check state to the product folder.
        /// </summary>
        private static void WriteState(Dictionary<string, string> pState)
        {
            string lFile = Path.Combine(Paths.GetProductPath(Environment.SpecialFolder.ApplicationData), cStateFileName);
            List<string> lLines = new List<string>();

            foreach (KeyValuePair<string, string> lPair in pState)
                lLines.Add(lPair.Key + "=" + lPair.Value);

            File.WriteAllLines(lFile, lLines);
        }

        #endregion
    }
}
