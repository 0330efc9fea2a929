/*
 * Tests SettingsConverter, which reads files of the previous version from a per-test temp folder
 * and moves their content into the current stores. Old contacts and calls are returned as objects;
 * the test adds them to a DataRepository and saves it, as the program's start does. Plug-in and
 * other settings are written straight into a SettingPlugInRepository. A fresh repository built
 * afterwards shows what was stored. Unknown entries, unknown fields and values that cannot be read
 * are dropped, leaving the defaults in place.
 */
using System;
using System.IO;
using System.Linq;
using Jam.IO;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The conversion of the previous version's files on the first start: its journal, contacts,
    /// journal and lookup plug-in lists and other settings move into the new stores.
    /// </summary>
    public class SettingsConverterTests : IDisposable
    {
        #region Fields

        /// <summary>
        /// OldFile writes the previous version's files here; Dispose removes the folder.
        /// </summary>
        private readonly string m_OldFolder;

        #endregion

        #region Set-up

        public SettingsConverterTests()
        {
            ProgramEnvironment.Prepare();
            m_OldFolder = ProgramEnvironment.NewTempFolder();
        }

        public void Dispose()
        {
            ProgramEnvironment.DeleteFolder(m_OldFolder);
        }

        private string OldFile(string pName, string pContent)
        {
            string path = Path.Combine(m_OldFolder, pName);
            File.WriteAllText(path, pContent);
            return path;
        }

        /// <summary>
        /// The plug-in settings as at the first start, with none stored yet.
        /// </summary>
        private static SettingPlugInRepository RepositoryOnFirstStart()
        {
            // The same five plug-in settings files; without them the repository starts from the
            // defaults.
            foreach (string file in new[] { "SCM_general_plugins.xml", "SCM_journal_plugins.xml", "SCM_action_plugins.xml", "SCM_lookup_plugins.xml", "SCM_missedcalls_plugins.xml" })
            {
                // Resolves inside the redirected folder because the constructor ran
                // ProgramEnvironment.Prepare.
                File.Delete(Path.Combine(Paths.GetProductPath(Environment.SpecialFolder.ApplicationData), file));
            }
            return new SettingPlugInRepository();
        }

        /// <summary>
        /// Each journal and missed-call plug-in setting with its activation.
        /// </summary>
        private static string[] JournalAndMissedCallsPlugIns(SettingPlugInRepository pRepository)
        {
            // The base type lets both lists join into one sequence; each entry becomes "TypeName
            // True" or "TypeName False", so comparing two arrays catches a plug-in added, removed
            // or switched.
            return pRepository.JournalPlugInSettingListRef.Concat<CallMonitorPlugInSettingModelBase>(pRepository.MissedCallsPlugInSettingListRef)
                .Select(pModel => pModel.GetType().Name + " " + pModel.IsPlugInSettingActivated).ToArray();
        }

        #endregion

        #region Job

        [Fact]
        public void OldJournalAndContactsMoveIntoTheStoresAndOldPlugInSettingsIntoThePlugInSettings()
        {
            string oldContacts = OldFile("contacts.xml",
                "<ArrayOfContact><Contact><FirstName>Max</FirstName><LastName>Muster</LastName><CompanyName>Muster GmbH</CompanyName>"
                + "<PhoneNumbers><PhoneNumber><Number>0301234567</Number></PhoneNumber></PhoneNumbers></Contact></ArrayOfContact>");
            string oldJournal = OldFile("journal.xml",
                "<ArrayOfCall><Call><CalledNumber>0301234567</CalledNumber><StartTime>2014-03-05T14:07:09</StartTime>"
                + "<Status>Missed</Status><Type>External</Type><Direction>Incoming</Direction></Call></ArrayOfCall>");
            string oldJournalPlugIns = OldFile("journal_plugins.xml",
                "<ArrayOfCallPluginJournal><TextCallJournal><Enabled>true</Enabled><FileName>/tmp/old-journal.txt</FileName>"
                + "<Content>[$CalledNumber$]</Content></TextCallJournal></ArrayOfCallPluginJournal>");
            DataRepository repository = TestData.EmptyRepository();
            SettingPlugInRepository plugIns = RepositoryOnFirstStart();

            // As App.ConvertOldJournalAndContacts does it on the first start.
            repository.Contacts.AddRange(SettingsConverter.ConvertOldContacts(oldContacts));
            // Each old file is deleted after its conversion, before the new store is saved, in the
            // order the program's start uses.
            File.Delete(oldContacts);
            repository.SaveContactsPersistent();
            repository.Calls.AddRange(SettingsConverter.ConvertOldCalls(oldJournal));
            File.Delete(oldJournal);
            repository.SaveCallsPersistent();
            // As SettingPlugInRepository.HandleOldSettingsFiles does it.
            SettingsConverter.ConvertJournalSettings(oldJournalPlugIns, plugIns);

            // A new repository loads the saved contacts and calls, as the next run would.
            var nextRun = new DataRepository();
            Contact contact = nextRun.Contacts.Single();
            Assert.Equal("Muster", contact.LastName);
            Assert.Equal("Muster GmbH", contact.CompanyName);
            Assert.Equal("0301234567", contact.ContactData.PhoneNumbers.Single().Number);
            Call call = nextRun.Calls.Single();
            Assert.Equal(new DateTime(2014, 3, 5, 14, 7, 9), call.CallInfo.StartTime);
            Assert.Equal(CallInfo.CallStatus.Missed, call.CallInfo.Status);
            // The loaded call refers to the same contact instance that the loaded repository
            // holds, not to a copy.
            Assert.Same(contact, call.ContactModel);
            TextFilePlugInSettingModel textFile = new SettingPlugInRepository().GetSettingModel<TextFilePlugInSettingModel>();
            Assert.Equal("/tmp/old-journal.txt", textFile.TextFile_Path);
            Assert.Equal("[$CalledNumber$]", textFile.TextFile_Row);
            // The Enabled value of the old text journal becomes the activation of the new
            // text-file plug-in.
            Assert.True(textFile.IsPlugInSettingActivated);
        }

        #endregion

        #region Rules

        [Fact]
        public void OldOnlineLookupIsMatchedToItsServiceByName()
        {
            SettingPlugInRepository plugIns = RepositoryOnFirstStart();
            string oldLookupPlugIns = OldFile("lookup_plugins.xml",
                "<ArrayOfCallPluginLookup>"
                + "<LookupOnline><ServiceName>tel.local.ch</ServiceName><Enabled>true</Enabled></LookupOnline>"
                + "<LookupOnline><ServiceName>dasOertliche.de</ServiceName><Enabled>false</Enabled></LookupOnline>"
                + "<LookupOnline><ServiceName>unknown.example</ServiceName><Enabled>true</Enabled></LookupOnline>"
                + "</ArrayOfCallPluginLookup>");

            // The entry with an unknown service name is skipped without an error.
            SettingsConverter.ConvertLookupSettings(oldLookupPlugIns, plugIns);

            var stored = new SettingPlugInRepository();
            Assert.True(stored.GetSettingModel<OnlinePlugInSettingModel>("tel.local.ch").IsPlugInSettingActivated);
            // Each online service takes the Enabled value of the old entry with its name.
            Assert.False(stored.GetSettingModel<OnlinePlugInSettingModel>("dasOertliche.de").IsPlugInSettingActivated);
        }

        [Fact]
        public void OldSettingsWithTheNameOfAPlugInSettingAreCarriedOverAndValuesThatDoNotFitAreLeftOut()
        {
            SettingPlugInRepository plugIns = RepositoryOnFirstStart();
            string oldSettings = OldFile("config.settings",
                "<settings><setting name=\"Common_PhonePrefix\">0</setting><setting name=\"Main_RunInSystemTray\">True</setting>"
                + "<setting name=\"MaxTapiInitRetries\">not a number</setting><setting name=\"NoSuchSetting\">1</setting></settings>");

            // Old settings are matched to plug-in setting properties by name; "NoSuchSetting" has
            // no match and is ignored.
            SettingsConverter.ConvertMiscSettings(oldSettings, plugIns);

            var stored = new SettingPlugInRepository();
            // The prefix is carried over as the string "0".
            Assert.Equal("0", stored.GetSettingModel<TapiMonitorPlugInSettingModel>().Common_PhonePrefix);
            // The text "True" is read into a bool.
            Assert.True(stored.GetSettingModel<ApplicationSettingsPlugInSettingModel>().Main_RunInSystemTray);
            // The default of ten retries stays.
            Assert.Equal(10, stored.GetSettingModel<TapiMonitorPlugInSettingModel>().MaxTapiInitRetries);
        }

        [Fact]
        public void OldEntriesOfUnknownKindsAndUnknownFieldsAreSkipped()
        {
            string oldContacts = OldFile("contacts.xml",
                "<ArrayOfContact><Contact><LastName>Muster</LastName><Shoe>42</Shoe></Contact><Contact><FirstName>Anna</FirstName></Contact></ArrayOfContact>");
            SettingPlugInRepository plugIns = RepositoryOnFirstStart();
            string oldJournalPlugIns = OldFile("journal_plugins.xml",
                "<ArrayOfCallPluginJournal><PrinterJournal><Enabled>true</Enabled></PrinterJournal></ArrayOfCallPluginJournal>");
            // Snapshot before the conversion, to compare with the stored state afterwards.
            string[] journalPlugInsBefore = JournalAndMissedCallsPlugIns(plugIns);

            // Converted once into a list so the contacts can be indexed.
            var contacts = SettingsConverter.ConvertOldContacts(oldContacts).ToList();
            SettingsConverter.ConvertJournalSettings(oldJournalPlugIns, plugIns);

            Assert.Equal(new[] { "Muster", null }, contacts.Select(pContact => pContact.LastName));
            Assert.Equal("Anna", contacts[1].FirstName);
            // The printer journal has no counterpart: no journal or missed-call plug-in is added or switched on.
            Assert.Equal(journalPlugInsBefore, JournalAndMissedCallsPlugIns(new SettingPlugInRepository()));
        }

        #endregion
    }
}
