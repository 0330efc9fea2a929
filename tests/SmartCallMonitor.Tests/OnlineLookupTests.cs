/*
 * Tests the online reverse lookup against a local directory server that each test starts from a
 * two-entry data file. The constructor writes that file into a fresh temp folder and starts the
 * directory, and Dispose stops it and removes the folder, so every test gets its own server.
 * CreateLookup builds a LookupOnline the way the program wires it. It takes one online service's
 * default settings, swaps the address for the local search URL and lets a test alter the settings
 * first. GermanCall builds a call with country code 49, and ServeOnce answers a single HTTP
 * request for pages the directory cannot produce. Each test runs ReverseLookup and checks the
 * result and the contact it filled in.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.TestData;
using WebDirectory;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The online lookup: a caller's number is looked up in a reverse-lookup web directory (the
    /// replacement on 127.0.0.1), with the service's default settings and its address pointed at
    /// this machine.
    /// </summary>
    public class OnlineLookupTests : IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds the data file of the directory; Dispose deletes it with its content.
        /// </summary>
        private readonly string m_Folder;
        /// <summary>
        /// Started by the constructor and stopped by Dispose, so its search URL is only valid while
        /// a test runs.
        /// </summary>
        private readonly ReverseLookupDirectory m_Directory;

        #endregion

        #region Set-up

        public OnlineLookupTests()
        {
            // Runs before anything reads settings, so the default plug-in settings and stores
            // resolve inside the redirected application data folder of this test run.
            ProgramEnvironment.Prepare();
            m_Folder = ProgramEnvironment.NewTempFolder();
            string dataFile = Path.Combine(m_Folder, "Directory.txt");
            // Written as UTF-8 so that the non-ASCII letters in the second entry reach the
            // directory intact; the tests read street, postal code and city of an entry back from
            // the filled-in contact.
            File.WriteAllLines(dataFile, new[]
            {
                "030 1234567;Muster GmbH;Musterstraße 1;10115;Berlin",
                "089 7654321;Anna Beispiel;Am Beispielweg 12;80331;München"
            }, Encoding.UTF8);
            m_Directory = new ReverseLookupDirectory(dataFile);
            // Started before any test body runs, so the lookup created later can reach the
            // directory at once.
            m_Directory.Start();
        }

        public void Dispose()
        {
            m_Directory.Stop();
            ProgramEnvironment.DeleteFolder(m_Folder);
        }

        /// <summary>
        /// The online lookup of the service as MonitorControl creates it, with the service's
        /// default settings applied as SettingsManager.UpdateOnlineSettings applies them; the
        /// address setting points at the directory on 127.0.0.1.
        /// </summary>
        private LookupOnline CreateLookup(Action<OnlinePlugInSettingModel> pChangeSettings = null)
        {
            // Single throws when the default lookup list holds no online model with this
            // description or more than one, so a change to the defaults fails here rather than
            // inside a lookup.
            OnlinePlugInSettingModel settings = new DefaultPlugInSettingsLists().LookUp.OfType<OnlinePlugInSettingModel>()
                .Single(pModel => pModel.OnlinePlugInSettingSpecificDescription == "dasOertliche.de");
            // Replaced before pChangeSettings runs, so a test's hook sees the local address and
            // could still change it.
            settings.Plugin_Online_Url = m_Directory.SearchUrl;
            if (pChangeSettings != null)
            {
                pChangeSettings(settings);
            }

            // Service decides how the answer page is read; the tel.local.ch test switches it after
            // creation while keeping these settings' patterns.
            var plugin = new LookupOnline { ServiceName = "dasOertliche.de", Priority = 7, Service = LookupOnline.LookupService.Oertliche };
            plugin.Timeout = (UInt16)settings.Plugin_Online_Timeout;
            plugin.PatternNumberLocal = settings.Plugin_Online_Pattern_PhoneLocal;
            plugin.PatternNumberRegion = settings.Plugin_Online_Pattern_PhoneRegion;
            plugin.InternationalPrefixToParse = settings.Plugin_Online_InternationalPrefix;
            plugin.PatternAddress = settings.Plugin_Online_Pattern_Address;
            plugin.PatternCityName = settings.Plugin_Online_Pattern_CityName;
            plugin.PatternCityRegion = settings.Plugin_Online_Pattern_CityRegionCode;
            plugin.PatternCompany = settings.Plugin_Online_Pattern_Company;
            plugin.PatternFirstName = settings.Plugin_Online_Pattern_FirstName;
            plugin.PatternLastName = settings.Plugin_Online_Pattern_LastName;
            plugin.PatternStreet = settings.Plugin_Online_Pattern_Street;
            plugin.Url = settings.Plugin_Online_Url;
            // Follows the settings' activation flag; the first test asserts that it is on for this
            // service's defaults.
            plugin.Active = settings.IsPlugInSettingActivated;
            return plugin;
        }

        /// <summary>
        /// A German call as the number parser leaves it.
        /// </summary>
        private static Call GermanCall(string pAreaCodeAndNumber)
        {
            var call = new Call();
            call.CallInfo.CalledNumber = pAreaCodeAndNumber;
            // Country code without leading zeros; tests set it to "41" to stand for a caller from
            // another country.
            call.CallInfo.InternationalPrefix = "49";
            // The national number with its leading zero, the same value as CalledNumber.
            call.CallInfo.RegionCodeAndLocalNumber = pAreaCodeAndNumber;
            return call;
        }

        /// <summary>
        /// Answers one request on 127.0.0.1 with pPage and gives the address to ask.
        /// </summary>
        private static string ServeOnce(string pPage)
        {
            // Port 0 lets the system pick a free port; the TcpListener is stopped right away and
            // only the port number is kept for the HttpListener prefix.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                // ContentLength64 is set from the encoded byte count, so the length stays right
                // for characters outside ASCII.
                byte[] body = Encoding.GetEncoding("iso-8859-15").GetBytes(pPage);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                // The listener closes after its first answer, so it serves exactly one request.
                listener.Close();
            }) { IsBackground = true }.Start();
            return url;
        }

        #endregion

        #region Job

        [Fact]
        public void CallerFoundInTheDirectoryGetsTheCompanyAndAddressOfItsEntry()
        {
            LookupOnline lookup = CreateLookup();
            // Given without the space that the data file has after the area code, and the lookup
            // still finds the entry.
            Call call = GermanCall("0301234567");

            Assert.True(lookup.Active);
            Assert.True(lookup.ReverseLookup(call));

            Assert.Equal("Muster GmbH", call.ContactModel.CompanyName);
            var address = call.ContactModel.ContactData.Addresses.Single();
            Assert.Equal("Musterstraße 1", address.Street);
            Assert.Equal("10115", address.PostalCode);
            Assert.Equal("Berlin", address.City);
            // Records which lookup filled the contact, here by its class name.
            Assert.Equal("LookupOnline", call.ContactModel.LookedUpBy);
        }

        [Fact]
        public void ResultListOfTelLocalChIsFollowedToTheDetailsPageOfItsFirstEntry()
        {
            // The list links its entry to the details page (here the directory's page of the
            // number), and more attributes follow the link on its line; a link cut at the last
            // quote of the line would ask the directory for another number.
            string details = m_Directory.SearchUrl.Replace("$CALLER_NUMBER$", "0301234567");
            // Only the service changes here; the patterns and other settings stay those of
            // CreateLookup.
            LookupOnline lookup = CreateLookup();
            lookup.Service = LookupOnline.LookupService.TelLocalCh;
            // This URL has no $CALLER_NUMBER$ placeholder, so the same result list is served
            // whatever number is asked.
            lookup.Url = ServeOnce("<html><head><title>2 Treffer</title></head><body>\n"
                + "<a class=\"details-entry-title-link\" href=\"" + details + "\" title=\"Muster GmbH, 10115 Berlin\">Muster GmbH</a>\n"
                + "</body></html>\n");
            Call call = GermanCall("0301234567");

            // A success needs two requests: first the list from ServeOnce, then the details page
            // from the directory that the list links to.
            Assert.True(lookup.ReverseLookup(call));
            Assert.Equal("Muster GmbH", call.ContactModel.CompanyName);
        }

        #endregion

        #region Rules

        [Fact]
        public void NumberTheDirectoryDoesNotKnowFindsNothing()
        {
            // A well-formed number with an area code that has no entry in the data file.
            Call call = GermanCall("0401111111");

            Assert.False(CreateLookup().ReverseLookup(call));
            // A lookup that finds nothing leaves the contact without a company and without an
            // address.
            Assert.Null(call.ContactModel.CompanyName);
            Assert.Empty(call.ContactModel.ContactData.Addresses);
        }

        [Fact]
        public void ShortNumbersAndCallersFromOtherCountriesAreNotLookedUp()
        {
            LookupOnline lookup = CreateLookup();
            // Three digits stand for an internal extension, too short to be looked up.
            Call internalCall = GermanCall("123");
            Call swissCall = GermanCall("0301234567");
            // This is the number found in the first test, so only the country code makes this
            // lookup fail.
            swissCall.CallInfo.InternationalPrefix = "41";

            Assert.False(lookup.ReverseLookup(internalCall));
            Assert.False(lookup.ReverseLookup(swissCall));
        }

        [Fact]
        public void PrefixSettingWithLeadingZerosAlsoAcceptsTheCountryCodeWithout()
        {
            // The call keeps "49"; the setting "0049" still matches it once its leading zeros are
            // set aside.
            LookupOnline lookup = CreateLookup(pSettings => pSettings.Plugin_Online_InternationalPrefix = "0049");

            Assert.True(lookup.ReverseLookup(GermanCall("0301234567")));
        }

        [Fact]
        public void WithoutAPrefixSettingEveryCallerIsLookedUp()
        {
            // An empty prefix setting turns off the country check, so the caller with "41" below
            // is looked up and found.
            LookupOnline lookup = CreateLookup(pSettings => pSettings.Plugin_Online_InternationalPrefix = string.Empty);
            Call call = GermanCall("0301234567");
            call.CallInfo.InternationalPrefix = "41";

            Assert.True(lookup.ReverseLookup(call));
        }

        [Fact]
        public void DirectoryThatCannotBeReachedFindsNothing()
        {
            LookupOnline lookup = CreateLookup();
            // Stopped before the lookup so the request cannot be answered; Dispose calls Stop
            // again afterwards.
            m_Directory.Stop();

            Assert.False(lookup.ReverseLookup(GermanCall("0301234567")));
        }

        [Fact]
        public void CompanyAsLongAsFirstAndLastNameTogetherIsTakenForANameCapturedTwiceAndRejected()
        {
            // "Anna Beispiel" captured as the company and again by first and last name patterns.
            LookupOnline lookup = CreateLookup(pSettings =>
            {
                // Both patterns match the same name span; the first-name pattern takes the word
                // before the space and the last-name pattern the word after it.
                pSettings.Plugin_Online_Pattern_FirstName = "<span class=\"\">(?'firstname'\\w+) \\w+</span></a>";
                pSettings.Plugin_Online_Pattern_LastName = "<span class=\"\">\\w+ (?'lastname'\\w+)</span></a>";
            });
            Call call = GermanCall("0897654321");

            // The whole lookup reports failure rather than keeping a name as the company.
            Assert.False(lookup.ReverseLookup(call));
            Assert.Null(call.ContactModel.CompanyName);
        }

        [Fact]
        public void PersonFoundWithoutCompanyGetsFirstAndLastName()
        {
            LookupOnline lookup = CreateLookup(pSettings =>
            {
                // With an empty company pattern no company is captured, so the entry is filled in
                // as a person from the name patterns.
                pSettings.Plugin_Online_Pattern_Company = string.Empty;
                pSettings.Plugin_Online_Pattern_FirstName = "<span class=\"\">(?'firstname'\\w+) \\w+</span></a>";
                pSettings.Plugin_Online_Pattern_LastName = "<span class=\"\">\\w+ (?'lastname'\\w+)</span></a>";
            });
            Call call = GermanCall("0897654321");

            Assert.True(lookup.ReverseLookup(call));
            Assert.Equal("Anna", call.ContactModel.FirstName);
            Assert.Equal("Beispiel", call.ContactModel.LastName);
            Assert.Null(call.ContactModel.CompanyName);
            // The address is still read for an entry that has only names.
            Assert.Equal("München", call.ContactModel.ContactData.Addresses.Single().City);
        }

        #endregion
    }
}
