/*
 * Holds the journal group, subject and content text for this journal plug-in as strings that start
 * null. Each setter stores the value and passes a lambda naming the property to OnPropertyChanged,
 * so the compiler checks the name.
 */
using System.Xml.Serialization;
using Jam.Configuration;
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal
{
  /// <summary>
  /// The explicit XmlType name is what xsi:type carries in saved files. Changing it stops older
  /// files from mapping to this class.
  /// </summary>
  [XmlType("OutlookJournalPlugInSettingModel")]
  public class OutlookJournalPlugInSettingModel : JournalPlugInSettingModelBase, IOutlookJournalPlugInSetting
  {
    private string m_OutlookJournal_JournalGroup;
    private string m_OutlookJournal_Subject;
    private string m_OutlookJournal_JournalContent;

    #region PlugIn settings


    public string OutlookJournal_JournalGroup
    {
      get { return m_OutlookJournal_JournalGroup; }
      set
      {
        m_OutlookJournal_JournalGroup = value;
        OnPropertyChanged(() => OutlookJournal_JournalGroup);
      }
    }


    public string OutlookJournal_Subject
    {
      get { return m_OutlookJournal_Subject; }
      set
      {
        m_OutlookJournal_Subject = value;
        OnPropertyChanged(() => OutlookJournal_Subject);
      }
    }

    public string OutlookJournal_JournalContent
    {
      get { return m_OutlookJournal_JournalContent; }
      set
      {
        m_OutlookJournal_JournalContent = value;
        OnPropertyChanged(() => OutlookJournal_JournalContent);
      }
    }

    #endregion
  }
}
