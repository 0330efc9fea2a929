/*
 * Keeps the path and the row text for a text-file journal plug-in; both setters store the string
 * unchanged and then call OnPropertyChanged.
 */
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile
{
    [XmlType( "TextFilePlugInSettingModel" )]
    public class TextFilePlugInSettingModel : JournalPlugInSettingModelBase, ITextFilePlugInSetting
    {
        /// <summary>
        /// Both fields start as null, and XmlSerializer writes no element for a null string, so an
        /// unset path or row is absent from the saved XML.
        /// </summary>
        private string m_TextFile_Path;
        private string m_TextFile_Row;

        public string TextFile_Path
        {
            get
            {
                return m_TextFile_Path;
            }
            set
            {
                m_TextFile_Path = value;
                OnPropertyChanged( () => this.TextFile_Path );
            }
        }

        public string TextFile_Row
        {
            get
            {
                return m_TextFile_Row;
            }
            set
            {
                m_TextFile_Row = value;
                OnPropertyChanged( () => this.TextFile_Row );
            }
        }
    }
}
