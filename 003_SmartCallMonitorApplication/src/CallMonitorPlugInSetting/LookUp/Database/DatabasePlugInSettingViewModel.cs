/*
 * Edits the connection string and SQL query of the database lookup plug-in. Both are written
 * straight to the DatabasePlugInSettingModel held in m_Model, and a change event is raised only
 * when the value really changes. The connection string can be typed in, read from a .udl file
 * through LoadFromUdlFileCommand, or built in the Data Link dialog through
 * DatabseConnectionConnection. The indexer checks each text for emptiness, IsValid combines both
 * results, and SanitizeData sets IsPlugInSettingActivated to false.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Xml.Serialization;
using ADODB;
using Jam.UI.Commands;
using Jam.UI.ViewModel;
using Microsoft.Win32;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database
{
    public class DatabasePlugInSettingViewModel : LookUpPlugInSettingViewModelBase, IDatabasePlugInSetting
    {
        #region Properties

        public string Plugin_Database_ConnectionString
        {
            // The cast requires m_Model to be a DatabasePlugInSettingModel, and both constructors
            // only accept that type.
            get { return ((DatabasePlugInSettingModel)m_Model).Plugin_Database_ConnectionString; }
            set
            {
                if (((DatabasePlugInSettingModel)m_Model).Plugin_Database_ConnectionString != value)
                {
                    ((DatabasePlugInSettingModel)m_Model).Plugin_Database_ConnectionString = value;
                    OnPropertyChanged(() => Plugin_Database_ConnectionString);
                }
            }
        }

        //=============================================

        private ICommand m_LoadFromUdlFileCommand;
        public ICommand LoadFromUdlFileCommand
        {
            get
            {
                // The command is created the first time it is read and the same instance is
                // returned after that.
                return m_LoadFromUdlFileCommand ??
                       (m_LoadFromUdlFileCommand = new DelegateCommand((p) => { ExecuteParseUdlFile(); }));
            }
        }

        private void ExecuteParseUdlFile()
        {
            string udlConfiguration = string.Empty;
            var ofd = new OpenFileDialog
                      {
                          Filter = "UDL Files|*.udl|All Files|*.*"
                      };

            var dialogResult = ofd.ShowDialog();
            // ShowDialog returns a nullable bool, and only true, meaning the user confirmed a
            // file, goes on. If the dialog is cancelled, the setting stays unchanged.
            if (dialogResult.HasValue
                && dialogResult.Value)
            {
                udlConfiguration = File.ReadAllText(ofd.FileName);
                // The check is an exact prefix match. A file whose text does not begin with
                // "[oledb]" is skipped without any message.
                if (udlConfiguration.StartsWith("[oledb]"))
                {
                    // The pattern matches the word initstring, skips any tabs, whitespace or '|'
                    // after it, and captures the rest of that line into initstr. For example,
                    // "initstring Provider=X;Data Source=Y" captures "Provider=X;Data Source=Y".
                    var regex = new Regex(@"initstring[\t|\s|\n]*(?'initstr'.*)");
                    if (regex.IsMatch(udlConfiguration))
                    {
                        Match match = regex.Match(udlConfiguration);
                        // Setting the value through the property, not the model, raises the change
                        // notification, so the bound text box updates.
                        Plugin_Database_ConnectionString = match.Groups["initstr"].Value;
                    }
                }
            }
        }

        public string Plugin_Database_SqlQuery
        {
            get { return ((DatabasePlugInSettingModel)m_Model).Plugin_Database_SqlQuery; }
            set
            {
                if (((DatabasePlugInSettingModel)m_Model).Plugin_Database_SqlQuery != value)
                {
                    ((DatabasePlugInSettingModel)m_Model).Plugin_Database_SqlQuery = value;
                    OnPropertyChanged(() => Plugin_Database_SqlQuery);
                }
            }
        }

        private ICommand m_DatabseConnectionConnection;
        public ICommand DatabseConnectionConnection
        {
            get
            {
                return m_DatabseConnectionConnection
                       ?? (m_DatabseConnectionConnection = new DelegateCommand((p) => ExecuteShowDatabseConnectionConnection(), p => CanExecuteDatabseConnectionConnection()));
            }
        }

        private bool CanExecuteDatabseConnectionConnection()
        { return true; }

        private void ExecuteShowDatabseConnectionConnection()
        {
            // Creates the COM object registered under this CLSID as MSDASC.DataLinks. PromptNew
            // then opens its dialog for building a connection.
            var dataLink = (MSDASC.DataLinks)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("2206CDB2-19C1-11D1-89E0-00C04FD7A829")));
            _Connection cnn = (_Connection)dataLink.PromptNew();
            // When the dialog returns no connection, the existing connection string is kept.
            if (cnn != null)
            {
                Plugin_Database_ConnectionString = cnn.ConnectionString;
            }
        }

        //=============================================

        public DatabasePlugInSettingViewModel(string pListDescription, DatabasePlugInSettingModel pModel)
            : base(pListDescription, pModel)
        { }

        public DatabasePlugInSettingViewModel(DatabasePlugInSettingModel pModel)
            : this(SettingsResources.DatabasePlugInSetting_ClassDescription, pModel)
        { }

        protected override void LoadData()
        {
            SectionDescriptionVisability = true;
            SectionDescription = SettingsResources.DatabasePlugInSetting_SectionDescription;
            IsCheckedDescription = SettingsResources.DatabasePlugInSetting_IsCheckedDescription;
        }

        public IDatabasePlugInSetting PlugInsInterfaceType { get; set; }

        #endregion

        #region IDataErrorInfo Members

        public override bool IsValid()
        {
            // The single & evaluates both indexer checks. The settings are valid only when both
            // return null.
            return this["Plugin_Database_ConnectionString"] == null
                   & this["Plugin_Database_SqlQuery"] == null;
        }

        protected override void SanitizeData()
        {
            m_Model.IsPlugInSettingActivated = false;
        }

        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "Plugin_Database_ConnectionString":
                        {
                            // The indexer passes on whatever ValidateEmptyText returns, and
                            // IsValid counts null as no error.
                            return ViewModelValidation.ValidateEmptyText(Plugin_Database_ConnectionString);
                        }
                    case "Plugin_Database_SqlQuery":
                        {
                            return ViewModelValidation.ValidateEmptyText(Plugin_Database_SqlQuery);
                        }
                    default:
                        // Any other property name is never reported as an error.
                        return null;
                }
            }
        }

        #endregion
    }
}
