/*
 * Holds the connection string and the SQL query text for a database lookup plug-in; each setter
 * stores the value and calls OnPropertyChanged with a lambda naming the property.
 */
using System;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database
{
    [XmlType( "DatabasePlugInSettingModel" )]
    public class DatabasePlugInSettingModel : LookUpPlugInSettingModelBase, IDatabasePlugInSetting
    {
        /// <summary>
        /// Neither string is checked or parsed here, so whatever is assigned, including null or
        /// empty text, is kept and serialized as is.
        /// </summary>
        private String m_Plugin_Database_ConnectionString;
        private String m_Plugin_Database_SqlQuery;

        public String Plugin_Database_ConnectionString
        {
            get
            {
                return m_Plugin_Database_ConnectionString;
            }
            set
            {
                m_Plugin_Database_ConnectionString = value;
                OnPropertyChanged( () => this.Plugin_Database_ConnectionString );
            }
        }

        public String Plugin_Database_SqlQuery
        {
            get
            {
                return m_Plugin_Database_SqlQuery;
            }
            set
            {
                m_Plugin_Database_SqlQuery = value;
                OnPropertyChanged( () => this.Plugin_Database_SqlQuery );
            }
        }
    }
}
