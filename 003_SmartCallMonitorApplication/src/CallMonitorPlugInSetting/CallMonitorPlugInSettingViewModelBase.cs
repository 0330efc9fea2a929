using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Input;
using Jam.ExtensionMethods;
using Jam.UI.Commands;
using Jam.UI.Presentation;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using System.Xml.Serialization;
using Jam.UI;
using System.Windows;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting
{
    /// <summary>
    /// Base viewmodel for all settings plugins
    /// </summary>
    public abstract class CallMonitorPlugInSettingViewModelBase : Jam.Observables.ObservableObject, ICallMonitorPlugInSettingBase, IDataErrorInfo
    {
        /// <summary>
        /// header of the setting ui
        /// </summary>
        private string m_Header;

        /// <summary>
        /// description of the plugin
        /// </summary>
        private string m_SectionDescription;

        /// <summary>
        /// Icon the plugin section might have
        /// </summary>
        private Image m_SectionIcon;

        /// <summary>
        /// visability of the plugin description
        /// </summary>
        private bool m_SectionDescriptionVisability;

        /// <summary>
        /// description of the plugin is checked in the list
        /// </summary>
        private string m_IsCheckedDescription;

        /// <summary>
        /// visability of the activate checkbox of the plugin
        /// </summary>
        private bool m_ActivateControlVisablity;

        /// <summary>
        /// is the error hint visible?
        /// </summary>
        private bool m_IsErrorHintVisible;

        /// <summary>
        /// error message for plugin setting views
        /// </summary>
        private string m_ErrorHint;

        /// <summary>
        /// url to open in the browser on button pressed
        /// </summary>
        private string m_HyperlinkText;

        /// <summary>
        /// visability of the hyperlink
        /// </summary>
        private bool m_HyperlinkVisability;

        /// <summary>
        /// true if advanced setting control has been clicked
        /// </summary>
        private bool m_IsAdvancedSettings;

        /// <summary>
        /// should the setting only be shown in the advance settings?
        /// </summary>
        private bool m_IsOnlyOnAdvancedSettingsShown; 

        /// <summary>
        /// the model holding the settings
        /// </summary>
        protected CallMonitorPlugInSettingModelBase m_Model;

        /// <summary>
        /// command when the hyperlink has been clicked. this method will call the abstract method!
        /// </summary>
        private ICommand m_HyperlinkClicked;

        /// <summary>
        /// Open placeholder help for external application action plugin and web search action plugin
        /// </summary>
        private ICommand m_OpenPlaceholderHelpCommand;

        /// <summary>
        /// Command for the dummy implementation within the model for this view model XXX. 
        /// Must be here, as the xml serializer will serialize the command in the model!
        /// </summary>
        private ICommand m_Check;

        /// <summary>
        /// every view model must override this method to load the settings from the model
        /// </summary>
        protected abstract void LoadData();

        /// <summary>
        /// is the user input of the settings valid?
        /// </summary>
        /// <returns></returns>
        public abstract bool IsValid();

        /// <summary>
        /// every viewmodel must override this method to sanitize the input to always valid settings
        /// </summary>
        protected abstract void SanitizeData();

        /// <summary>
        /// string indexer of the property pColumnName to be checked
        /// </summary>
        /// <param name="pColumnName">name of the property to be checked, return the error / hint of this property</param>
        /// <returns></returns>
        public abstract string this[string pColumnName] { get; }

        /// <summary>
        /// header of the setting ui
        /// </summary>
        public string Header
        {
            get
            {
                return m_Header;
            }
            set
            {
                m_Header = value;
                OnPropertyChanged(()=> Header);
            }
        }

        /// <summary>
        /// description of the plugin
        /// </summary>
        public string SectionDescription
        {
            get
            {
                return m_SectionDescription;
            }
            set
            {
                // The notification is skipped when the value is unchanged. The setters below that
                // start with the same check follow this rule too.
                if(m_SectionDescription == value)
                {
                    return;
                }
                m_SectionDescription = value;
                OnPropertyChanged(()=> SectionDescription);
            }
        }

        /// <summary>
        /// Icon the plugin section might have
        /// </summary>
        public Image SectionIcon
        {
            get
            {
                return m_SectionIcon;
            }
            set
            {
                m_SectionIcon = value;
                OnPropertyChanged(()=> SectionIcon);
            }
        }

        /// <summary>
        /// is the section icon visible. (visible if not NULL)
        /// </summary>
        public bool IsSectionIconVisible
        {
            // Computed from SectionIcon. Bindings only re-read it when a change notification for
            // it is raised.
            get
            {
                return SectionIcon == null ? false : true;
            }
        }

        /// <summary>
        /// visability of the plugin description
        /// </summary>
        public bool SectionDescriptionVisability
        {
            get
            {
                return m_SectionDescriptionVisability;
            }
            set
            {
                if(m_SectionDescriptionVisability == value)
                {
                    return;
                }
                m_SectionDescriptionVisability = value;
                OnPropertyChanged(()=> SectionDescriptionVisability);
            }
        }

        /// <summary>
        /// description of the plugin is checked in the list
        /// </summary>
        public string IsCheckedDescription
        {
            get
            {
                return m_IsCheckedDescription;
            }
            set
            {
                if(m_IsCheckedDescription == value)
                {
                    return;
                }
                m_IsCheckedDescription = value;
                OnPropertyChanged(()=> IsCheckedDescription);
            }
        }

        /// <summary>
        /// visability of the activate checkbox of the plugin
        /// </summary>
        public bool ActivateControlVisablity
        {
            get
            {
                return m_ActivateControlVisablity;
            }
            set
            {
                if(m_ActivateControlVisablity == value)
                {
                    return;
                }
                m_ActivateControlVisablity = value;
                OnPropertyChanged(()=> ActivateControlVisablity);
            }
        }

        /// <summary>
        /// is the error hint visible?
        /// </summary>
        public bool IsErrorHintVisible
        {
            get
            {
                return m_IsErrorHintVisible;
            }
            set
            {
                m_IsErrorHintVisible = value;
                OnPropertyChanged(()=> IsErrorHintVisible);
            }
        }

        /// <summary>
        /// error message for plugin setting views
        /// </summary>
        public string ErrorHint
        {
            get
            {
                return m_ErrorHint;
            }
            set
            {
                m_ErrorHint = value;
                // Setting a hint also sets its visibility: any text shows it, and null or empty
                // hides it.
                IsErrorHintVisible = !value.IsNullOrEmpty();
                OnPropertyChanged(()=> ErrorHint);
            }
        }

        /// <summary>
        /// hyperlink text to be shown in the ui
        /// </summary>
        public string HyperlinkText
        {
            get
            {
                return m_HyperlinkText;
            }
            set
            {
                if(m_HyperlinkText == value)
                {
                    return;
                }
                m_HyperlinkText = value;
                OnPropertyChanged(()=> HyperlinkText);
            }
        }

        /// <summary>
        /// visability of the hyperlink
        /// </summary>
        public bool HyperlinkVisability
        {
            get
            {
                return m_HyperlinkVisability;
            }
            set
            {
                if(m_HyperlinkVisability == value)
                {
                    return;
                }
                m_HyperlinkVisability = value;
                OnPropertyChanged(()=> HyperlinkVisability);
            }
        }

        /// <summary>
        /// true if advanced setting control has been clicked
        /// </summary>
        public bool IsAdvancedSettings
        {
            get
            {
                return m_IsAdvancedSettings;
            }
            set
            {
                if(m_IsAdvancedSettings == value)
                {
                    return;
                }
                m_IsAdvancedSettings = value;
                OnPropertyChanged(()=> IsAdvancedSettings);
            }
        }

        /// <summary>
        /// should the setting only be shown in the advance settings?
        /// </summary>
        public bool IsOnlyOnAdvancedSettingsShown
        {
            get
            {
                return m_IsOnlyOnAdvancedSettingsShown;
            }
            set
            {
                if(m_IsOnlyOnAdvancedSettingsShown == value)
                {
                    return;
                }
                m_IsOnlyOnAdvancedSettingsShown = value;
                OnPropertyChanged(()=> IsOnlyOnAdvancedSettingsShown);
            }
        }

        /// <summary>
        /// is the plugin activated?
        /// preferably overridden in childs
        /// </summary>
        public virtual bool IsPlugInSettingActivated
        {
            // Reads and writes go straight through to the model. A view model built with the
            // parameterless constructor has no model, so this would fail there.
            get { return m_Model.IsPlugInSettingActivated; }
            set
            {
                m_Model.IsPlugInSettingActivated = value;
                OnPropertyChanged(() => IsPlugInSettingActivated);
            }
        }

        /// <summary>
        /// is it possible to enable the plugin setting?
        /// </summary>
        private bool m_IsPlugInSettingEnabled = true;
        public bool IsPlugInSettingEnabled
        {
            get { return m_IsPlugInSettingEnabled; }
            set
            {
                m_IsPlugInSettingEnabled = value;
                OnPropertyChanged(() => IsPlugInSettingEnabled);
            }
        }

        /// <summary>
        /// For plugins (e.g. external managed plugins) loaded from file instead of hard coded references!
        /// </summary>
        [XmlIgnore]
        public CallMonitorPlugInSettingViewModelBase PlugInsInterfaceType { get; set; }

        /// <summary>
        /// decription of the plugin that is shown in the plugin list
        /// </summary>
        public string ListDescription
        {
            get
            {
                return m_Model.ListDescription;
            }
            set
            {
                // This setter and the Version setter write into the model and raise no change
                // notification.
                if(m_Model.ListDescription == value)
                {
                    return;
                }
                m_Model.ListDescription = value;
            }
        }

        /// <summary>
        ///
        /// Version of the model which is present in the data file.
        /// </summary>
        public string Version
        {
            get
            {
                return m_Model.Version;
            }
            set
            {
                if(m_Model.Version == value)
                {
                    return;
                }
                m_Model.Version = value;
            }
        }

        /// <summary>
        /// error of the object (IDataErrorInfo)
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// ctor with param viewmodel and model
        /// </summary>
        /// <param name="pModel">model of the setting</param>
        /// <param name="pListDescription"></param>
        protected CallMonitorPlugInSettingViewModelBase(string pListDescription, CallMonitorPlugInSettingModelBase pModel)
        {
            // The model must be assigned first. The Version and ListDescription setters below
            // write through m_Model, and LoadData reads from it.
            m_Model = pModel;

            // The model's Version is always overwritten with this value on construction, whatever
            // was read from the data file.
            Version = "1.9";
            IsOnlyOnAdvancedSettingsShown = false;

            // Points to this instance. Derived types hide the property with a "new" one of a
            // narrower type, and that one is not set here.
            PlugInsInterfaceType = this;
            ListDescription = pListDescription;
            Header = SettingsResources.CallMonitorPlugInSettingBase_Header;
            ActivateControlVisablity = true;

            // Linking the model back to this view model must happen before loading, so the model
            // can reach its view model during LoadData.
            m_Model.ViewModel = this;
            // This runs inside the base constructor, before any derived constructor body. Fields a
            // derived class sets in its own constructor are not yet set when its LoadData, IsValid
            // and SanitizeData run.
            LoadValidAndSanitizeData();
        }

        /// <summary>
        /// just for the tests
        /// </summary>
        protected CallMonitorPlugInSettingViewModelBase()
        {
            
        }


        /// <summary>
        /// load the settings, check whether the settings are valid and sanitize the settings
        /// </summary>
        private void LoadValidAndSanitizeData()
        {
            // Load must come before the check, otherwise IsValid would judge the values that were
            // there before loading.
            LoadData();
            CheckValidAndSanitizeData();
        }

        /// <summary>
        /// command when the hyperlink has been clicked. this method will call the abstract method!
        /// </summary>
        public ICommand HyperlinkClicked
        {
            get
            {
                if(m_HyperlinkClicked == null)
                {
                    // The command is created lazily once and then reused, so bindings always get
                    // the same instance.
                    m_HyperlinkClicked = new DelegateCommand((p) => ExecuteHyperlinkClickedCommand());;
                }
                return m_HyperlinkClicked;
            }
        }

        /// <summary>
        /// execute method for the 
        /// </summary>
        protected virtual void ExecuteHyperlinkClickedCommand()
        {
        }

        /// <summary>
        /// Open placeholder help for external application action plugin and web search action plugin
        /// </summary>
        public ICommand OpenPlaceholderHelpCommand
        {
            get
            {
                if(m_OpenPlaceholderHelpCommand == null)
                {
                    m_OpenPlaceholderHelpCommand = new DelegateCommand(p => ExecuteOpenPlaceholderHelp());
                }
                return m_OpenPlaceholderHelpCommand;
            }
        }

        /// <summary>
        /// open the help
        /// </summary>
        private void ExecuteOpenPlaceholderHelp()
        {
            HelpProvider.ShowHelpTopic("settings_placeholder");
        }

        /// <summary>
        /// dummy implementation within the model for this view model XXX. Required as the xml serializer will serialize the command in the model (== property of the view model!)
        /// </summary>
        public ICommand CheckCommand
        {
            get
            {
                // The button is enabled only while IsValid returns true. WPF re-queries this
                // through the command's can-execute mechanism.
                return m_Check ?? (m_Check =
                        new DelegateCommand(ExecuteTestCheckCommand, p => CanExecuteCheckCommand()));
            }
        }

        /// <summary>
        /// for preoperly enabling the TestCheck button
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanExecuteCheckCommand()
        {
            // Derived view models can override this to add conditions beyond validity.
            return IsValid();
        }

        /// <summary>
        /// for sanitizing, e.g. empty listbox down to default setting on button pressed
        /// </summary>
        /// <param name="pPasswordBox"></param>
        protected virtual void ExecuteTestCheckCommand(object pPasswordBox)
        {
        }

        /// <summary>
        /// central check fuction. This must be called in every sanitize function!
        /// As we must not have any invalid settings, at least sanitize the settings
        /// with setting default values in the sanitize function
        /// </summary>
        public void CheckValidAndSanitizeData()
        {
            // SanitizeData runs only when the settings are invalid. Valid settings are kept
            // exactly as loaded, and afterwards the settings are expected to be valid.
            if (!IsValid())
            {
                SanitizeData();
            }
        }
    }
}
