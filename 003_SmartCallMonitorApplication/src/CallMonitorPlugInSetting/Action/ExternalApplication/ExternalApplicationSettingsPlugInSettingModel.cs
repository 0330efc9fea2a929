using System;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication
{
    /// <summary>
    /// Model for parameters of an external application
    /// </summary>
    [XmlType("ExternalApplicationSettingsPlugInSettingModel")]
    public class ExternalApplicationSettingsPlugInSettingModel : ActionPlugInSettingModelBase, IExternalApplicationSettingsPlugInSetting
    {
        /// <summary>
        /// path of the application.
        /// true blank means search in system path!
        /// </summary>
        private string m_Action_ExternalApplication_Path;

        /// <summary>
        /// parameter the application will be started with
        /// </summary>
        private string m_Action_ExternalApplication_Parameter;

        /// <summary>
        /// true if program will be started with parameter pActionParameter in case bool.TryParse succeed. Otherwise if string is null or empty.
        /// </summary>
        private string m_Action_ExternalApplication_Condition;

        /// <summary>
        /// path of the application.
        /// true blank means search in system path!
        /// </summary>
        public string Action_ExternalApplication_Path
        {
            // The path comes back exactly as stored. A blank path means the application is looked
            // up via the system path.
            get
            {
                return m_Action_ExternalApplication_Path;
            }
            set
            {
                // Every assignment raises a change notification, even when the value is the same.
                // The other two setters here do the same.
                m_Action_ExternalApplication_Path = value;
                OnPropertyChanged(()=> Action_ExternalApplication_Path);
            }
        }

        /// <summary>
        /// parameter the application will be started with
        /// </summary>
        public string Action_ExternalApplication_Parameter
        {
            get
            {
                return m_Action_ExternalApplication_Parameter;
            }
            set
            {
                m_Action_ExternalApplication_Parameter = value;
                OnPropertyChanged(()=> Action_ExternalApplication_Parameter);
            }
        }

        /// <summary>
        /// true if program will be started with parameter pActionParameter in case bool.TryParse succeed. Otherwise if string is null or empty.
        /// </summary>
        public string Action_ExternalApplication_Condition
        {
            // This is stored as text, not a bool. The summary above says how it is meant to be
            // read: when it parses as a bool, that value decides whether the program starts; when
            // it is null or empty, the program starts.
            get
            {
                return m_Action_ExternalApplication_Condition;
            }
            set
            {
                m_Action_ExternalApplication_Condition = value;
                OnPropertyChanged(()=> Action_ExternalApplication_Condition);
            }
        }
    }
}
