/*
 * Holds the Outlook contact folder path for the contact export action as an XML-serializable
 * setting, raising a change notification on every assignment, including one that repeats the
 * current value.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport
{
    using System;
    using System.Xml.Serialization;
    using Jam.UI;

    [XmlType("OutlookPlugInSettingModel")]
    public class OutlookPlugInSettingModel : ActionPlugInSettingModelBase, IOutlookPlugInSetting
    {
        private String m_Outlook_Select_Folder;

        public String Outlook_Select_Folder
        {
            get { return m_Outlook_Select_Folder; }
            set
            {
                m_Outlook_Select_Folder = value;
                OnPropertyChanged(() => Outlook_Select_Folder);
            }
        }
    }
}
