/*
 * Holds the settings of the Outlook task missed-call plug-in: a title, a content text and a
 * reminder flag. Each setter stores the value and then calls OnPropertyChanged with a lambda
 * naming the property.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Utility;
using Jam.UI;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask
{
    [XmlType( "OutlookTaskPlugInSettingModel" )]
    public class OutlookTaskPlugInSettingModel : MissedCallsPlugInSettingModelBase, IOutlookTaskPlugInSetting
    {
        /// <summary>
        /// Title and content are plain strings with no checks; null is allowed and leaves the
        /// element out of the saved XML.
        /// </summary>
        private string m_OutlookTask_TaskTitle;
        /// <summary>
        /// Defaults to false, so a model created without loaded settings has the reminder off.
        /// </summary>
        private bool m_OutlookTask_Reminder_Enabled;
        private string m_OutlookTask_TaskContent;

        public string OutlookTask_TaskTitle
        {
            get
            {
                return m_OutlookTask_TaskTitle;
            }
            set
            {
                m_OutlookTask_TaskTitle = value;
                OnPropertyChanged( () => this.OutlookTask_TaskTitle );
            }
        }

        public bool OutlookTask_Reminder_Enabled
        {
            get
            {
                return m_OutlookTask_Reminder_Enabled;
            }
            set
            {
                m_OutlookTask_Reminder_Enabled = value;
                OnPropertyChanged( () => this.OutlookTask_Reminder_Enabled );
            }
        }

        public string OutlookTask_TaskContent
        {
            get
            {
                return m_OutlookTask_TaskContent;
            }
            set
            {
                m_OutlookTask_TaskContent = value;
                OnPropertyChanged( () => this.OutlookTask_TaskContent );
            }
        }
    }
}
