/*
 * Lets the settings dialog edit the file path and the row setting of a TextFilePlugInSettingModel.
 * Edits go straight into the cast m_Model, with a notification on change. A cached command opens a
 * file dialog and writes the chosen path through the same notifying property. The indexer rejects
 * empty values for both fields, and IsValid needs both to pass. SanitizeData deactivates the
 * plug-in in the model.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using System.Xml.Serialization;
using Jam.UI.Commands;
using Microsoft.Win32;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile.Model;
using SmartCallMonitorApplication.Core.ValidationRule;

using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile
{
    /// <summary>
    /// Die ITextFilePlugInSetting-Implementierung fuer das Einstellungsfenster.
    /// </summary>
    public class TextFilePlugInSettingViewModel : JournalPlugInSettingViewModelBase, ITextFilePlugInSetting
    {
        #region properties

        #region TextFile_Path

        /// <summary>
        /// Casts m_Model to TextFilePlugInSettingModel on every access, so the model must be of
        /// that type; the notification fires only when the path actually changes.
        /// </summary>
        public string TextFile_Path
        {
            get { return ((TextFilePlugInSettingModel) m_Model).TextFile_Path; }
            set
            {
                if (((TextFilePlugInSettingModel) m_Model).TextFile_Path == value) return;
                ((TextFilePlugInSettingModel) m_Model).TextFile_Path = value;
                OnPropertyChanged(() => TextFile_Path);
            }
        }

        #endregion TextFile_Path

        #region ChooseFileCommand

        /// <summary>
        /// Backing field for the lazily created command; null until ChooseFileCommand is first
        /// read.
        /// </summary>
        private ICommand m_ChooseFileCommand;

        /// <summary>
        /// Kommando fuer den Dateiauswahlbutton
        /// </summary>
        public ICommand ChooseFileCommand
        {
            get
            {
                // The null-coalescing assignment builds the DelegateCommand once and returns the
                // same instance on every later read. Both delegates ignore the command parameter
                // p.
                return m_ChooseFileCommand ?? (m_ChooseFileCommand =
                                               new DelegateCommand(p => ExecuteChooseFileCommand(),
                                                                   p => CanExecuteChooseFileCommand()));
            }
        }

        /// <summary>
        /// Always true, so the file-selection button is never disabled by this command.
        /// </summary>
        private bool CanExecuteChooseFileCommand()
        {
            return true;
        }

        private void ExecuteChooseFileCommand()
        {
            var dlg = new OpenFileDialog();

            // ShowDialog returns a nullable bool, and the comparison with true treats both false
            // and null as a cancel. The path is then left unchanged.
            if (dlg.ShowDialog() == true)
            {
                // Assigning through the property rather than the model raises PropertyChanged, so
                // a bound text box shows the new path.
                TextFile_Path = dlg.FileName;
            }
        }

        #endregion ChooseFileCommand

        #region TextFile_Row

        /// <summary>
        /// Same write-through pattern as the path; an empty value is reported by the indexer, not
        /// rejected here.
        /// </summary>
        public string TextFile_Row
        {
            get { return ((TextFilePlugInSettingModel) m_Model).TextFile_Row; }
            set
            {
                if (((TextFilePlugInSettingModel) m_Model).TextFile_Row == value) return;
                ((TextFilePlugInSettingModel) m_Model).TextFile_Row = value;
                OnPropertyChanged(() => TextFile_Row);
            }
        }

        #endregion TextFile_Row

        #endregion properties

        #region Constructors

        /// <summary />
        public TextFilePlugInSettingViewModel()
        {
        }

        /// <summary>
        /// Der Konstruktor fuer die Klasse TextFilePlugInSettingViewModel.
        ///
        /// <param name="pListDescription">Beschreibungstext im Einstellungsfenster</param>
        /// <param name="pModel">Einstellungsdaten</param>
        /// </summary>
        public TextFilePlugInSettingViewModel(string pListDescription,
                                              TextFilePlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        /// <summary>
        /// Der Konstruktor fuer die Klasse TextFilePlugInSettingViewModel.
        ///
        /// <param name="pModel">Einstellungsdaten</param>
        /// </summary>
        public TextFilePlugInSettingViewModel(TextFilePlugInSettingModel pModel)
            : this(SettingsResources.TextFilePlugInSetting_ClassDescription, pModel)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sets only the display texts and the icon; unlike the other journal settings there is no
        /// availability check and no hyperlink.
        /// </summary>
        protected override void LoadData()
        {
            SectionDescriptionVisability = true;
            SectionIcon = Resources.log_32;
            SectionDescription = SettingsResources.TextFilePlugInSetting_SettingsDescription;
            IsCheckedDescription = SettingsResources.TextFilePlugInSetting_IsCheckedDescription;
        }

        #region ITextFilePlugInSetting explicit Members

        /// <summary>
        /// XmlIgnore keeps this property out of XmlSerializer; this class does not use it.
        /// </summary>
        [XmlIgnore]
        public ITextFilePlugInSetting PlugInsInterfaceType { get; set; }

        /// <summary>
        /// Both fields must return a null error from the indexer; an empty path alone makes the
        /// whole setting invalid.
        /// </summary>
        public override bool IsValid()
        {
            bool validTextFileRow = this["TextFile_Row"] == null;
            bool validTextFilePath = this["TextFile_Path"] == null;

            return validTextFileRow && validTextFilePath;
        }

        protected override void SanitizeData()
        {
            // Writes the model directly, so no PropertyChanged is raised by this class for the
            // deactivation.
            m_Model.IsPlugInSettingActivated = false;
        }

        #endregion ITextFilePlugInSetting explicit Members

        #region Nested types

        #region IDataErrorInfo Members with Validation

        /// <summary>
        /// Maps each of the two property names to an empty-text check and returns null for any
        /// other name, which callers read as valid.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "TextFile_Row":
                        return ViewModelValidation.ValidateEmptyText(TextFile_Row);
                    case "TextFile_Path":
                        return ViewModelValidation.ValidateEmptyText(TextFile_Path);
                }

                return null;
            }
        }

        #endregion IDataErrorInfo Members with Validation

        #endregion Nested types

        #endregion Methods
    }
}
