/*
 * Edits the settings of an action that starts an external program. The path, parameter and
 * condition are read from and written straight into the cast model, so the view model itself holds
 * only the choose command and a file hint. Whenever data is loaded or the path changes,
 * CheckFileAccess probes the file and publishes the result through FileAccessErrorHint, where an
 * empty string means no problem. The indexer feeds per-column view validation, and IsValid reuses
 * it, so both the path and the parameter must pass the empty-text check for the setting to count
 * as valid.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Input;
using Jam.UI.Commands;
using Microsoft.Win32;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication
{
	public class ExternalApplicationSettingsPlugInSettingViewModel : ActionPlugInSettingViewModelBase, IExternalApplicationSettingsPlugInSetting
	{
        //Fields
        private ICommand m_ExternalApplicationChooseCommand;
        /// <summary>
        /// Empty after a passing check and a resource message otherwise; null until CheckFileAccess
        /// first runs.
        /// </summary>
        private string m_FileAccessErrorHint;

        //Constructor
        public ExternalApplicationSettingsPlugInSettingViewModel(string pListDescription, ExternalApplicationSettingsPlugInSettingModel pModel)
            : base(pListDescription, pModel)
		{
		}

        //Constructor
        public ExternalApplicationSettingsPlugInSettingViewModel(ExternalApplicationSettingsPlugInSettingModel pModel)
            : this(SettingsResources.ExternalApplicationSettingsPlugInSetting_ClassDescription, pModel)
		{
		}

        //Methods
        protected override void LoadData()
        {
            // Runs the file check on load so that the hint matches the stored path before any
            // edit.
            this.CheckFileAccess();
        }

        /// <summary>
        /// Ends in one of three states: the not-found message, the not-accessible message, or an
        /// empty hint. File.Exists also returns false for a null or empty path, so an unset path
        /// ends as not found.
        /// </summary>
        private void CheckFileAccess()
        {
            //Anwendung
            if (File.Exists(this.Action_ExternalApplication_Path) == false)
            {
                this.FileAccessErrorHint = SettingsResources.ExternalApplicationSettingsPlugInSetting_FileNotFound;
                return;
            }
            
            //Datei zu öffnen?
            var lIsAccessible = true;
            try
            {
                // Opening for read and closing at once is the whole probe; nothing is read from
                // the file.
                using (FileStream lStream = File.Open(this.Action_ExternalApplication_Path, FileMode.Open, FileAccess.Read))
                {
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only a permission refusal marks the file as inaccessible.
                lIsAccessible = false;
            }
            catch (Exception e)
            {
                // Any other failure, such as a sharing conflict, is logged but leaves
                // lIsAccessible true, so the hint is cleared as if the file could be opened.
                DebugHelper.WriteLine(e);
            }

            //Ergebnis
            if (lIsAccessible == false)
            {
                this.FileAccessErrorHint = SettingsResources.ExternalApplicationSettingsPlugInSetting_FileNotAccessible;
                return;
            }

            this.FileAccessErrorHint = string.Empty;
        }

        //IPlugInSettingBaseViewModel
        /// <summary>
        /// Datenvalidierung der View
        /// </summary>
        /// <param name="pName">Name der Spalte.</param>
        /// <returns>Wenn nicht <c>null</c>, ist die Überprüfung fehlgeschlagen.</returns>
        public override string this[string pName]
        {
            get
            {
                // Column names must match the property names exactly. Any other name, including
                // Action_ExternalApplication_Condition, gets null and so always passes.
                switch (pName)
                {
                    case "Action_ExternalApplication_Parameter":
                        return ViewModelValidation.ValidateEmptyText(this.Action_ExternalApplication_Parameter);
                    case "Action_ExternalApplication_Path":
                        return ViewModelValidation.ValidateEmptyText(this.Action_ExternalApplication_Path);
                }
                return null;
            }
        }

        //IExternalApplicationSettingsPlugInSetting
        public IExternalApplicationSettingsPlugInSetting PlugInsInterfaceType
        {
            get;
            set;
        }

        public override bool IsValid()
        {
            // Built on the indexer, so the dialog and this check apply the same rules.
            // FileAccessErrorHint plays no part, so a missing file still counts as valid.
            return (this["Action_ExternalApplication_Parameter"] == null) && (this["Action_ExternalApplication_Path"] == null);
        }

        protected override void SanitizeData()
        {
            
        }

        //Properties
        public string Action_ExternalApplication_Path
        {
            get
            {
                return ((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Path;
            }
            set
            {
                // Only a real change writes the model, notifies and re-runs the file check, so
                // assigning the same path again does not probe the file again.
                if (((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Path != value)
                {
                    ((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Path = value;
                    this.OnPropertyChanged(() => this.Action_ExternalApplication_Path);
                    this.CheckFileAccess();
                }
            }
        }

        public string Action_ExternalApplication_Parameter
		{
			get
			{
				return ((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Parameter;
			}
			set
			{
				if (((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Parameter != value)
				{
					((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Parameter = value;
				}
				// Unlike the path setter, this raises PropertyChanged even when the value is
				// unchanged.
				this.OnPropertyChanged(() => this.Action_ExternalApplication_Parameter);
			}
		}

        public ICommand ExternalApplicationChooseCommand
        {
            get
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance.
                if (this.m_ExternalApplicationChooseCommand == null)
                {
                    // The command parameter is ignored and no CanExecute delegate is passed.
                    this.m_ExternalApplicationChooseCommand = new DelegateCommand(p => ExecuteExternalApplicationChooseCommand());
                }

                return this.m_ExternalApplicationChooseCommand;
            }
        }

        private void ExecuteExternalApplicationChooseCommand()
        {
            var lOpenFileDialog = new OpenFileDialog();
            //Filter setzen
            lOpenFileDialog.Filter = "Ausführbare Dateien|*.exe";
            //Dialog öffnen
            var lDialogResult = lOpenFileDialog.ShowDialog();
            
            //Eingabe gültig?
            if (lDialogResult ?? false)
            {
                // ShowDialog returns a nullable bool, and only an explicit true takes this branch,
                // since null counts as cancel. Going through the property setter also triggers
                // CheckFileAccess for the chosen file.
                this.Action_ExternalApplication_Path = lOpenFileDialog.FileName;
            }
        }


        public string Action_ExternalApplication_Condition
        {
            get
            {
                return ((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Condition;
            }
            set
            {
                if (((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Condition != value)
                {
                    ((ExternalApplicationSettingsPlugInSettingModel)m_Model).Action_ExternalApplication_Condition = value;
                    this.OnPropertyChanged(() => this.Action_ExternalApplication_Condition);
                }
            }
        }

        public string FileAccessErrorHint
        {
            get { return this.m_FileAccessErrorHint; }
            set
            {
                // Notifies on every assignment, even when the text is unchanged, so each check
                // refreshes the bound hint.
                this.m_FileAccessErrorHint = value;
                this.OnPropertyChanged(() => this.FileAccessErrorHint);
            }
        }
    }
}
