/*
 * Stores the title, group and body text for the Outlook journal action as an XML-serializable
 * setting, raising a change notification on each assignment.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction
{
    using System;
    using System.Xml.Serialization;
    using Jam.UI;
    
    [XmlType("OutlookJournalActionPlugInSettingModel")]
    public class OutlookJournalActionPlugInSettingModel : ActionPlugInSettingModelBase, IOutlookJournalActionPlugInSetting
    {
        public string JournalTitle
        {
            get { return m_JournalTitle; }
            set
            {
                m_JournalTitle = value;
                OnPropertyChanged(() => JournalTitle);
            }
        }

        public string JournalGroup
        {
            get { return m_JournalGroup; }
            set
            {
                m_JournalGroup = value;
                OnPropertyChanged(() => JournalGroup);
            }
        }

        public string JournalBody
        {
            get { return m_JournalBody; }
            set
            {
                m_JournalBody = value;
                OnPropertyChanged(() => JournalBody);
            }
        }

        /// <summary>
        /// The backing fields start as empty strings, so a freshly created model returns empty text
        /// rather than null until a value is assigned; for example, JournalTitle reads as an empty
        /// string right after construction.
        /// </summary>
        private string m_JournalTitle = string.Empty;
        private string m_JournalGroup = string.Empty;
        private string m_JournalBody = string.Empty;

    }
}
