/*
 * Exposes three text settings of an OutlookJournalPlugInSettingModel to the settings dialog. Each
 * edit is written straight into the model held in the base field m_Model, and a change
 * notification is raised only when the value actually differs. LoadData fills in the section
 * texts, the icon and the hyperlink, and it disables the setting when OutlookHelper reports itself
 * unavailable. The string indexer supplies an error text for each field, and IsValid reads those
 * texts back. SanitizeData switches the plug-in off in the model.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal.Model;
using SmartCallMonitorApplication.Core.ValidationRule;

using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal
{
    /// <summary>
    /// Die IOutlookJournalPlugInSetting-Implementierung fuer das Einstellungsfenster.
    /// </summary>
    public class OutlookJournalPlugInSettingViewModel : JournalPlugInSettingViewModelBase, IOutlookJournalPlugInSetting
    {
        #region properties

        #region OutlookJournal_JournalGroup

        /// <summary>
        /// Every get and set casts m_Model to OutlookJournalPlugInSettingModel on each access, so
        /// the model behind this view model must be of that type or the cast throws.
        /// </summary>
        public string OutlookJournal_JournalGroup
        {
            get { return ((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_JournalGroup; }
            set
            {
                // The equality check keeps a repeated assignment from raising PropertyChanged;
                // assigning the same group name twice notifies only once.
                if (((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_JournalGroup == value) return;
                ((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_JournalGroup = value;
                // The lambda hands the property to OnPropertyChanged as an expression rather than
                // a string literal, so renaming the property keeps the notification name in step.
                OnPropertyChanged(() => OutlookJournal_JournalGroup);
            }
        }

        #endregion OutlookJournal_JournalGroup

        #region OutlookJournal_Subject

        public string OutlookJournal_Subject
        {
            get { return ((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_Subject; }
            set
            {
                // Same pattern as the group property: an unchanged subject is neither written nor
                // announced.
                if (((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_Subject == value) return;
                ((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_Subject = value;
                OnPropertyChanged(() => OutlookJournal_Subject);
            }
        }

        #endregion OutlookJournal_Subject

        #region OutlookJournal_JournalContent

        /// <summary>
        /// This field's error text is looked up in the indexer under the key
        /// "OnMissedCallsContentText", not under the property's own name, so IsValid has to use
        /// that key to see it.
        /// </summary>
        public string OutlookJournal_JournalContent
        {
            get { return ((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_JournalContent; }
            set
            {
                if (((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_JournalContent == value) return;
                ((OutlookJournalPlugInSettingModel) m_Model).OutlookJournal_JournalContent = value;
                OnPropertyChanged(() => OutlookJournal_JournalContent);
            }
        }

        #endregion OutlookJournal_JournalContent

        #endregion properties

        #region Constructors

        /// <summary />
        public OutlookJournalPlugInSettingViewModel()
        {
        }

        /// <summary>
        /// Der Konstruktor fuer die Klasse OutlookJournalPlugInSettingViewModel.
        ///
        /// <param name="pListDescription">Beschreibungstext im Einstellungsfenster</param>
        /// <param name="pModel">Einstellungsdaten</param>
        /// </summary>
        public OutlookJournalPlugInSettingViewModel(string pListDescription,
                                                    OutlookJournalPlugInSettingModel pModel)
            : base(pListDescription, pModel)
        {
        }

        /// <summary>
        /// Der Konstruktor fuer die Klasse OutlookJournalPlugInSettingViewModel.
        ///
        /// <param name="pModel">Einstellungsdaten</param>
        /// </summary>
        public OutlookJournalPlugInSettingViewModel(OutlookJournalPlugInSettingModel pModel)
            : this(SettingsResources.OutlookJournalPlugInSetting_ClassDescription, pModel)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Runs the same OutlookHelper.IsAvailable check twice: once to set the error hint, and
        /// once to enable or disable the whole setting. When OutlookHelper is available, ErrorHint
        /// is left as it was.
        /// </summary>
        protected override void LoadData()
        {
            // Outlook nicht verfuegbar
            if (!OutlookHelper.IsAvailable)
            {
                ErrorHint = Resources.Outlook_NotAvailable;
            }

            // These four assignments only feed display texts and the icon to the dialog; none of
            // them touch the model.
            SectionDescriptionVisability = true;
            SectionIcon = Resources.outlook_journal_add_32;
            SectionDescription = SettingsResources.OutlookJournalPlugInSetting_SettingDescription;
            IsCheckedDescription = SettingsResources.OutlookJournalPlugInSetting_IsCheckedDescription;

            // Outlook Plugin aktiv
            IsPlugInSettingEnabled = OutlookHelper.IsAvailable;

            // Hyperlink
            HyperlinkText = SettingsResources.OutlookJournalPlugInSetting_HyperlinkText;
            // The hyperlink is made visible whatever OutlookHelper.IsAvailable returns, so it is
            // shown even when the setting itself is disabled.
            HyperlinkVisability = true;
        }

        /// <summary>
        /// Die Methode wird vom Command HyperlinkClickedCommand aufgerufen, wenn er ausgefuehrt wird.
        /// </summary>
        protected override void ExecuteHyperlinkClickedCommand()
        {
            // Aufruf Outlook-Journal
            OutlookHelper.ShowJournal();
        }

        #region IOutlookJournalPlugInSetting explicit Members

        /// <summary>
        /// XmlIgnore keeps this property out of XmlSerializer reading and writing; nothing in this
        /// class assigns or reads it.
        /// </summary>
        [XmlIgnore]
        public IOutlookJournalPlugInSetting PlugInsInterfaceType { get; set; }

        /// <summary>
        /// Valid only if OutlookHelper is available and all three text fields pass the indexer's
        /// empty-text check, where a null error means the field passes. With the journal group,
        /// subject and content filled in but OutlookHelper unavailable, the result is still false.
        /// </summary>
        public override bool IsValid()
        {
            bool outlookAvailable = OutlookHelper.IsAvailable;
            bool validJournalGroup = this["OutlookJournal_JournalGroup"] == null;
            bool validSubject = this["OutlookJournal_Subject"] == null;
            // The key "OnMissedCallsContentText" is the one the indexer maps to
            // OutlookJournal_JournalContent.
            bool validContent = this["OnMissedCallsContentText"] == null;

            return outlookAvailable && validJournalGroup && validSubject && validContent;
        }

        /// <summary>
        /// Writes IsPlugInSettingActivated on the model directly, bypassing any wrapper property,
        /// so this class raises no PropertyChanged for it.
        /// </summary>
        protected override void SanitizeData()
        {
            m_Model.IsPlugInSettingActivated = false;
        }

        #endregion IOutlookJournalPlugInSetting explicit Members

        #region Nested types

        #region IDataErrorInfo Members with Validation

        /// <summary>
        /// IDataErrorInfo-style lookup that returns an error text for a known key and null
        /// otherwise. Callers treat null as valid.
        /// </summary>
        public override string this[string pName]
        {
            get
            {
                switch (pName)
                {
                    case "OutlookJournal_JournalGroup":
                        return ViewModelValidation.ValidateEmptyText(OutlookJournal_JournalGroup);
                    case "OutlookJournal_Subject":
                        return ViewModelValidation.ValidateEmptyText(OutlookJournal_Subject);
                    case "OnMissedCallsContentText":
                        return ViewModelValidation.ValidateEmptyText(OutlookJournal_JournalContent);
                }

                // Any name not listed above, including the property name
                // OutlookJournal_JournalContent itself, yields null and so counts as error-free.
                return null;
            }
        }

        #endregion IDataErrorInfo Members with Validation

        #endregion Nested types

        #endregion Methods
    }
}
