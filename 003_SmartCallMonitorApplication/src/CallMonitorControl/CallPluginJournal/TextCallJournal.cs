/*
 * Writes a text journal of calls. WriteCall fills the Content template from a call through
 * CallAdapter, tidies its line breaks and saves the result to FileName. Write saves a raw line,
 * but only while Active is set. StartJournal and StopJournal only toggle Active, and changing
 * FileName stops the journal and restarts it when it was running.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Jam.IO;
using Jam.TemplateEngine;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal
{
    public class TextCallJournal : CallPluginJournal
    {
        private string m_FileName;

        private string m_Content = string.Empty;

        [MigrateSettings(MigrationBehaviour.Migrate)]
        public string FileName
        {
            get
            {
                // An unset or empty name falls back to journal.txt in the user path, and that
                // default is then stored.
                if (string.IsNullOrEmpty(m_FileName))
                    m_FileName = Path.Combine(SettingsHelper.UserPath, "journal.txt");
                return m_FileName;
            }
            set
            {
                // The active state is read before StopJournal clears it, so only a journal that
                // was running is started again.
                var lActive = Active;
                StopJournal();
                m_FileName = value;
                if (lActive) StartJournal();
            }
        }

        [MigrateSettings(MigrationBehaviour.Migrate)]
        [System.ComponentModel.Localizable(true)]
        public string Content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public TextCallJournal()
        {
        }

        public override void StartJournal()
        {
            Active = true;
        }

        public override void StopJournal()
        {
            Active = false;
        }

        public override void WriteCall(Call pCall)
        {
            if (ShallActOnCall(pCall) == false) return;

            string lResult = Content;

            var lCallAdapter = new CallAdapter(pCall);
            lResult = TemplateEngineProcessor.Default.Apply(Content, lCallAdapter);

            // Any run of newlines collapses to one and two are appended, so entries stay one blank
            // line apart; then every line ends in CRLF, turning "A\n\n\nB" into "A\r\nB\r\n\r\n".
            Regex lRegEx = new Regex(@"\n\n*");

            lResult = lRegEx.Replace(lResult, "\n");
            lResult += "\n\n";

            lResult = lResult.Replace("\n", "\r\n");

            Files.SaveToTxtFile(lResult, FileName, false, true);
        }

        public override void Write(String pText)
        {
            if (Active == false) return;

            Files.SaveToTxtFile(pText + Environment.NewLine, FileName, false, true);
        }
    }
}
