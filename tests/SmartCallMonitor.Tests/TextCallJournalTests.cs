using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Jam.TemplateEngine;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.TestData;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The text-file journal: each processed call adds an entry written from the row template of the
    /// "Text file" settings, with the [$…$] placeholders filled from the call.
    /// </summary>
    public class TextCallJournalTests : IDisposable, IClassFixture<TextCallJournalTests.MonoFirstCallAdapter>
    {
        #region Mono

        /// <summary>
        /// Every written call goes through a CallAdapter, whose constructor reads FormattedNumber.
        /// That getter names CallMonitorManager, a class Mono cannot load (its field m_CustomDialog is a
        /// WPF window, blocker M1); Mono fails the first call that compiles the getter with a
        /// TypeLoadException and runs it from then on, as long as the number is not split into
        /// country, area and local code. This fixture takes that first failure, once a process, so
        /// the tests see the journal as it runs afterwards.
        /// </summary>
        public class MonoFirstCallAdapter
        {
            public MonoFirstCallAdapter()
            {
                try
                {
                    new CallAdapter(TestData.NewCall("0301234567", DateTime.Now));
                }
                catch (TypeLoadException)
                {
                }
            }
        }

        #endregion

        #region Fields

        private readonly string m_Folder;
        private readonly string m_JournalPath;

        #endregion

        #region Set-up

        public TextCallJournalTests()
        {
            ProgramEnvironment.Prepare();
            // The template sources, as App registers them at start.
            TemplateEngineProcessor.Default.AddType(typeof(CallAdapter));
            TemplateEngineProcessor.Default.AddType(typeof(ContactAdapter));
            m_Folder = ProgramEnvironment.NewTempFolder();
            m_JournalPath = Path.Combine(m_Folder, "SCM_LogFile.txt");
        }

        public void Dispose()
        {
            ProgramEnvironment.DeleteFolder(m_Folder);
        }

        /// <summary>
        /// The text journal as MonitorControl creates it, with the text-file settings applied as
        /// SettingsManager.UpdateTextFileSettings applies them.
        /// </summary>
        private static TextCallJournal CreateJournal(TextFilePlugInSettingModel pSettings)
        {
            var journal = new TextCallJournal
            {
                FileName = string.Empty,
                Active = false,
                ActBeforeLookup = false,
                Enabled = true,
                ActOnType = CallInfo.CallType.All,
                ActOnStatus = CallInfo.CallStatus.All
            };

            journal.FileName = pSettings.TextFile_Path;
            journal.Content = pSettings.TextFile_Row;
            if (pSettings.IsPlugInSettingActivated)
            {
                journal.StartJournal();
            }
            else
            {
                journal.StopJournal();
            }

            return journal;
        }

        private static Call LookedUpCall()
        {
            Call call = TestData.NewCall("0301234567", new DateTime(2024, 3, 5, 14, 7, 9));
            call.ContactModel.FirstName = "Max";
            call.ContactModel.LastName = "Muster";
            return call;
        }

        private string JournalText()
        {
            return File.ReadAllText(m_JournalPath, Encoding.UTF8);
        }

        #endregion

        #region Job

        [Fact]
        public void ProcessedCallIsWrittenToTheFileFromTheRowTemplateWithItsPlaceholdersFilled()
        {
            TextFilePlugInSettingModel settings = new DefaultPlugInSettingsLists().Journal.OfType<TextFilePlugInSettingModel>().Single();
            settings.TextFile_Path = m_JournalPath;
            settings.TextFile_Row = "[$CallStartTime$]\n[$CalledNumber$]\n\n[$LastName$], [$FirstName$]\n[$CompanyName$]";
            TextCallJournal journal = CreateJournal(settings);
            Call call = LookedUpCall();
            call.ContactModel.CompanyName = "Muster GmbH";

            journal.WriteCall(call);

            string startTime = call.CallInfo.StartTime.ToString(CultureInfo.CurrentCulture);
            Assert.True(journal.Active);
            Assert.Equal(startTime + "\r\n0301234567\r\nMuster, Max\r\nMuster GmbH\r\n\r\n", JournalText());
        }

        #endregion

        #region Rules

        [Fact]
        public void EveryCallAddsAnEntryAndEntriesAreSeparatedByOneBlankLine()
        {
            TextCallJournal journal = CreateJournal(new TextFilePlugInSettingModel
            {
                TextFile_Path = m_JournalPath,
                TextFile_Row = "[$LastName$]\n\n\n[$CalledNumber$]",
                IsPlugInSettingActivated = true
            });
            Call second = TestData.NewCall("0897654321", DateTime.Now);
            second.ContactModel.LastName = "Beispiel";

            journal.WriteCall(LookedUpCall());
            journal.WriteCall(second);

            Assert.Equal("Muster\r\n0301234567\r\n\r\nBeispiel\r\n0897654321\r\n\r\n", JournalText());
        }

        [Fact]
        public void PlaceholderTheCallDoesNotKnowStaysAsWritten()
        {
            TextCallJournal journal = CreateJournal(new TextFilePlugInSettingModel
            {
                TextFile_Path = m_JournalPath,
                TextFile_Row = "[$LastName$] [$Unknown$]",
                IsPlugInSettingActivated = true
            });

            journal.WriteCall(LookedUpCall());

            Assert.Equal("Muster [$Unknown$]\r\n\r\n", JournalText());
        }

        [Fact]
        public void OutgoingCallWithoutANumberIsWrittenWithAnUnknownType()
        {
            TextCallJournal journal = CreateJournal(new TextFilePlugInSettingModel
            {
                TextFile_Path = m_JournalPath,
                TextFile_Row = "[$LastName$] [$CallType$]",
                IsPlugInSettingActivated = true
            });
            Call call = LookedUpCall();
            call.CallInfo.CalledNumber = string.Empty;
            call.CallInfo.Type = CallInfo.CallType.Outbound;

            journal.WriteCall(call);

            Assert.Equal("Muster Unknown\r\n\r\n", JournalText());
        }

        [Fact]
        public void CallsAreWrittenEvenWhileTheJournalIsOffButPlainTextOnlyWhileItRuns()
        {
            TextCallJournal journal = CreateJournal(new TextFilePlugInSettingModel
            {
                TextFile_Path = m_JournalPath,
                TextFile_Row = "[$LastName$]",
                IsPlugInSettingActivated = false
            });

            journal.Write("while off");
            journal.WriteCall(LookedUpCall());
            journal.StartJournal();
            journal.Write("while on");

            Assert.Equal("Muster\r\n\r\nwhile on" + Environment.NewLine, JournalText());
        }

        #endregion
    }
}
