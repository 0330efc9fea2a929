/*
 * Keeps two sets of plugin setting lists for each of five categories (General, Journal, Action,
 * Lookup, MissedCalls). One set is the working lists held in plain properties, which are the ones
 * edited. The other is the stored lists, reached through the *Ref properties, which live on the
 * Default instances of the settings classes and are the ones written by Save. The constructor
 * reloads the stored lists, fills in defaults and missing plugins, then copies stored values into
 * the working models. Afterwards, change handlers and OnSettingChanged track edits;
 * EndEditPlugInSettings copies working values into the stored lists and saves, while
 * CancelEditPlugInSettings copies stored values back into the working models.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Jam.ExtensionMethods;
using Jam.Observables;
using SmartCallMonitorApplication.Core.Converter;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.TestData;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;

namespace SmartCallMonitorApplication.Core.Settings
{
    /// <summary>
    /// Raises PropertyChanged for IsPlugInSettingsChanged through the inherited OnPropertyChanged
    /// helper; the per-category flags raise nothing when they change.
    /// </summary>
    public class SettingPlugInRepository : ObservableObject
    {
        #region Fields

        /// <summary>
        /// Chooses the one category that OnSettingChanged re-compares; flags of the other
        /// categories keep whatever value they had.
        /// </summary>
        public SettingsType CurrentSelectedSettingView;

        /// <summary>
        /// Backing field of IsPlugInSettingsChanged; the constructor path writes it directly, so no
        /// change notification is raised there.
        /// </summary>
        private bool m_HasChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Per-category dirty flags: all set true while loading, set true by the On*SettingsChanged
        /// handlers, recomputed per category by OnSettingChanged and cleared by
        /// SettingsAppliedOrCanceled.
        /// </summary>
        public bool ActionSettingsChanged { get; private set; }

        public bool GeneralSettingsChanged { get; private set; }

        public bool JournalSettingsChanged { get; private set; }

        public bool LookupSettingsChanged { get; private set; }

        public bool MissedCallsSettingsChanged { get; private set; }

        /// <summary>
        /// Working lists; both the constructor and LoadDefaultSettings replace them with lists
        /// taken from a new DefaultPlugInSettingsLists.
        /// </summary>
        public GeneralPlugInSettingList GeneralPlugInSettingList { get; set; }

        public JournalPlugInSettingList JournalPlugInSettingList { get; set; }

        public ActionPlugInSettingList ActionPlugInSettingList { get; set; }

        public LookupPlugInSettingList LookupPlugInSettingList { get; set; }

        public MissedCallsPlugInSettingList MissedCallsPlugInSettingList { get; set; }

        /// <summary>
        /// Reads and writes the list held by GeneralPlugInSettings.Default, so this is the list
        /// that GeneralPlugInSettings.Default.Save persists; the setter skips the assignment when
        /// the value already compares equal with ==.
        /// </summary>
        public GeneralPlugInSettingList GeneralPlugInSettingListRef
        {
            get { return GeneralPlugInSettings.Default.GeneralPlugInModelList; }
            set
            {
                if (GeneralPlugInSettings.Default.GeneralPlugInModelList == value) return;
                GeneralPlugInSettings.Default.GeneralPlugInModelList = value;
            }
        }

        /// <summary>
        /// Stored Journal list on JournalPlugInSettings.Default, persisted by that store's Save.
        /// </summary>
        public JournalPlugInSettingList JournalPlugInSettingListRef
        {
            get { return JournalPlugInSettings.Default.JournalPlugInModelList; }
            set
            {
                if (JournalPlugInSettings.Default.JournalPlugInModelList == value) return;
                JournalPlugInSettings.Default.JournalPlugInModelList = value;
            }
        }

        /// <summary>
        /// Stored Action list on ActionPlugInSettings.Default, persisted by that store's Save.
        /// </summary>
        public ActionPlugInSettingList ActionPlugInSettingListRef
        {
            get { return ActionPlugInSettings.Default.ActionPlugInModelList; }
            set
            {
                if (ActionPlugInSettings.Default.ActionPlugInModelList == value) return;
                ActionPlugInSettings.Default.ActionPlugInModelList = value;
            }
        }

        /// <summary>
        /// Stored Lookup list on LookupPlugInSettings.Default; online lookup entries here are told
        /// apart by description, not only by type.
        /// </summary>
        public LookupPlugInSettingList LookupPlugInSettingListRef
        {
            get { return LookupPlugInSettings.Default.LookupPlugInModelList; }
            set
            {
                if (LookupPlugInSettings.Default.LookupPlugInModelList == value) return;
                LookupPlugInSettings.Default.LookupPlugInModelList = value;
            }
        }

        /// <summary>
        /// Stored missed-calls list, kept on MissedCallsPlugInSetting.Default.
        /// </summary>
        public MissedCallsPlugInSettingList MissedCallsPlugInSettingListRef
        {
            get { return MissedCallsPlugInSetting.Default.MissedCallsPlugInModelList; }
            set
            {
                if (MissedCallsPlugInSetting.Default.MissedCallsPlugInModelList == value) return;
                MissedCallsPlugInSetting.Default.MissedCallsPlugInModelList = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// All loading, default filling, first-run migration and the first stored-to-working copy
        /// happen during construction, so a new instance is ready to use as soon as it exists.
        /// </summary>
        public SettingPlugInRepository()
        {
            LoadSettingsOrSetDefaultSettings();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Order matters here: the stores are reloaded, the working lists are created, null stored
        /// lists get defaults, first-run migration runs, missing plugins are added, and finally
        /// ApplySettingsToList(false) overwrites the working models with stored values. That last
        /// step needs every working entry to have a stored counterpart, which the default filling
        /// and EnsurePlugInsExist provide.
        /// </summary>
        private void LoadSettingsOrSetDefaultSettings()
        {
            DefaultPlugInSettingsLists plugInListDefaultSettings;
            DefaultPlugInSettingsLists plugInListSettings;

            // Reload the stored plugin settings
            GeneralPlugInSettings.Default.Reload();
            // Reload rereads each store and drops unsaved in-memory changes, so the null checks
            // below see only what was persisted.
            JournalPlugInSettings.Default.Reload();
            ActionPlugInSettings.Default.Reload();
            LookupPlugInSettings.Default.Reload();
            MissedCallsPlugInSetting.Default.Reload();

            // Everything counts as changed right after loading; SettingsAppliedOrCanceled or
            // OnSettingChanged bring the flags down later.
            m_HasChanged = true;
            ActionSettingsChanged = true;
            GeneralSettingsChanged = true;
            JournalSettingsChanged = true;
            MissedCallsSettingsChanged = true;
            LookupSettingsChanged = true;

            // Create the working copies of the plugin lists
            plugInListSettings = new DefaultPlugInSettingsLists();
            // These working models keep their default values only until ApplySettingsToList(false)
            // at the end copies the stored values over them.
            GeneralPlugInSettingList = plugInListSettings.General;
            JournalPlugInSettingList = plugInListSettings.Journal;
            ActionPlugInSettingList = plugInListSettings.Action;
            LookupPlugInSettingList = plugInListSettings.LookUp;
            MissedCallsPlugInSettingList = plugInListSettings.MissedCalles;

            // Use default plugin lists where no stored settings exist
            plugInListDefaultSettings = new DefaultPlugInSettingsLists();

            // Stored defaults come from a second DefaultPlugInSettingsLists, not from the one that
            // supplied the working lists. A null stored list means nothing was persisted for that
            // category, and the whole default list is used for it.
            if (GeneralPlugInSettingListRef == null)
            {
                GeneralPlugInSettingListRef = plugInListDefaultSettings.General;
            }

            if (JournalPlugInSettingListRef == null)
            {
                JournalPlugInSettingListRef = plugInListDefaultSettings.Journal;
            }

            if (ActionPlugInSettingListRef == null)
            {
                ActionPlugInSettingListRef = plugInListDefaultSettings.Action;
            }

            if (LookupPlugInSettingListRef == null)
            {
                LookupPlugInSettingListRef = plugInListDefaultSettings.LookUp;
            }

            if (MissedCallsPlugInSettingListRef == null)
            {
                MissedCallsPlugInSettingListRef = plugInListDefaultSettings.MissedCalles;
            }

            // Migration runs before UpdateSettingsOnFirstRun, so the internal number length set
            // there is the value left in the stored TAPI model after any conversion.
            if (SmartCallMonitorApplication.Properties.Settings.Default.SCM_FirstRun)
            {
                // Handle old file format using auto migration of XML settings files
                HandleOldSettingsFiles();
                UpdateSettingsOnFirstRun();
            }

            // Ensure program and subscriber plugin settings exits and create them if this is not the case
            EnsurePlugInsExist(plugInListDefaultSettings);

            // Apply settings to settings list
            this.ApplySettingsToList(false);
        }

        // Set TAPI settings for internal use here
        [System.Diagnostics.Conditional("InHouse")]
        private void SetInHouseTapiSettings()
        {
            // With Conditional("InHouse"), calls to this method are compiled only when the InHouse
            // symbol is defined; otherwise the call sites are dropped.
            TapiMonitorPlugInSettingModel tapiSettings;

            // The "is" test also matches subclasses of the TAPI model; Find returns the first
            // match or null.
            tapiSettings = GeneralPlugInSettingListRef.Find(plugin => plugin is TapiMonitorPlugInSettingModel) as TapiMonitorPlugInSettingModel;

            if (tapiSettings != null)
            {
                // Changes only the stored model in memory; nothing is saved here.
                tapiSettings.Common_PhonePrefix = "0";
                tapiSettings.Common_PhonePrefix_RemoveOnOutgoingCalls = "0";
                tapiSettings.Common_PhonePrefix_ForOutgoingCalls = "";
            }
        }

        private void UpdateSettingsOnFirstRun()
        {
            // The new value reaches disk with the next Save of GeneralPlugInSettings.Default, for
            // example the one in EnsurePlugInsExist when a plugin was added, or the one in
            // EndEditPlugInSettings.
            TapiMonitorPlugInSettingModel tapiSettings;

            tapiSettings = GeneralPlugInSettingListRef.Find(plugin => plugin is TapiMonitorPlugInSettingModel) as TapiMonitorPlugInSettingModel;

            if (tapiSettings != null)
            {
                // Applied only when a TAPI model exists; without one the first-run update does
                // nothing.
                tapiSettings.TapiInternalNumbersLength = 3;
            }
        }

        /// <summary>
        /// Adds to each stored list every plugin type from pDefault that the list lacks, matched by
        /// exact runtime type, and online lookup entries also by their specific description. The
        /// default instances are added themselves, not copies. All five
        /// settings stores are saved together, but only when something was added.
        /// </summary>
        private void EnsurePlugInsExist(DefaultPlugInSettingsLists pDefault)
        {
            GeneralPlugInSettingModelBase generalPlugIn;
            ActionPlugInSettingModelBase actionPlugin;
            JournalPlugInSettingModelBase journalPlugin;
            LookUpPlugInSettingModelBase lookupPlugin;
            MissedCallsPlugInSettingModelBase missedCallsPlugin;

            bool bHasChanged = false;

            // Iterate through default settings and check for existing settings
            foreach (GeneralPlugInSettingModelBase plugin in pDefault.General)
            {
                // The match is on the exact runtime type, so an entry of a subclass does not count
                // as present. When the stored list is the same default list that was assigned
                // above, each default entry finds itself and nothing is added.
                generalPlugIn = GeneralPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());
                if (generalPlugIn == null)
                {
                    GeneralPlugInSettingListRef.Add(plugin);
                    bHasChanged = true;
                }
            }

            foreach (ActionPlugInSettingModelBase plugin in pDefault.Action)
            {
                actionPlugin = ActionPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());
                if (actionPlugin == null)
                {
                    ActionPlugInSettingListRef.Add(plugin);
                    bHasChanged = true;
                }
            }

            foreach (JournalPlugInSettingModelBase plugin in pDefault.Journal)
            {
                journalPlugin = JournalPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());
                if (journalPlugin == null)
                {
                    JournalPlugInSettingListRef.Add(plugin);
                    bHasChanged = true;
                }
            }

            foreach (LookUpPlugInSettingModelBase plugin in pDefault.LookUp)
            {
                // Online lookup entries share one type, so they are matched by description
                // instead. For example, with "A" stored and defaults "A" and "B", only "B" is
                // added; non-online entries still match by exact type.
                lookupPlugin = LookupPlugInSettingListRef.Find(elem => plugin is OnlinePlugInSettingModel
                    ? elem is OnlinePlugInSettingModel && ((OnlinePlugInSettingModel)elem).OnlinePlugInSettingSpecificDescription == ((OnlinePlugInSettingModel)plugin).OnlinePlugInSettingSpecificDescription
                    : elem.GetType() == plugin.GetType());

                if (lookupPlugin == null)
                {
                    LookupPlugInSettingListRef.Add(plugin);
                    bHasChanged = true;
                }
            }

            foreach (MissedCallsPlugInSettingModelBase plugin in pDefault.MissedCalles)
            {
                missedCallsPlugin = MissedCallsPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());
                if (missedCallsPlugin == null)
                {
                    MissedCallsPlugInSettingListRef.Add(plugin);
                    bHasChanged = true;
                }
            }

            // Save settings
            if (bHasChanged)
            {
                // When anything was added, all five stores are saved, even if only one list
                // changed.
                GeneralPlugInSettings.Default.Save();
                JournalPlugInSettings.Default.Save();
                ActionPlugInSettings.Default.Save();
                LookupPlugInSettings.Default.Save();
                MissedCallsPlugInSetting.Default.Save();
            }
        }

        // Converts old distinctive settings xml files for each setting config type into
        // a single settings xml file that contains all plugins without dependencies with the others
        private void HandleOldSettingsFiles()
        {
            // Directory.GetFiles returns full paths for the top folder only, without subfolders,
            // and throws if the folder does not exist.
            string[] settingsFiles;

            settingsFiles = Directory.GetFiles(SettingsHelper.SettingsPath);

            if (settingsFiles.Length == 0)
            {
                // Do nothing in case there no settings files found
                return;
            }

            DebugHelper.WriteLine("Settings Path at " + SettingsHelper.SettingsPath);

            string[] files;
            string filePath;

            files = settingsFiles;

            for (int i = 0; i < files.Length; i++)
            {
                filePath = files[i];

                // The backslash makes only that exact file name match. EndsWith here is
                // case-sensitive, and files that match none of the names are left alone.
                if (filePath.EndsWith(@"\lines.xml"))
                {
                    // Delete file
                    System.IO.File.Delete(filePath);
                }
                else if (filePath.EndsWith(@"\journal_plugins.xml"))
                {
                    // The converters get this repository so they can write into its lists. At this
                    // point the working lists hold fresh defaults and every stored list is
                    // non-null.
                    SettingsConverter.ConvertJournalSettings(filePath, this);
                }
                else if (filePath.EndsWith(@"\lookup_plugins.xml"))
                {
                    SettingsConverter.ConvertLookupSettings(filePath, this);
                }
                else if (filePath.EndsWith(@"\config.settings"))
                {
                    SettingsConverter.ConvertMiscSettings(filePath, this);
                }
            }
        }

        // Load the default settings into the current settings lists
        public void LoadDefaultSettings()
        {
            // Working models are replaced by defaults, and ApplySettingsToList(true) then copies
            // them into the matching stored models in memory. The stores are not saved here; they
            // are written by the next Save, such as the one in EndEditPlugInSettings.
            DefaultPlugInSettingsLists plugInListDefaultSettings;

            // Create default plugin list
            plugInListDefaultSettings = new DefaultPlugInSettingsLists();

            // Set default settings // Do not save those settings
            GeneralPlugInSettingList = plugInListDefaultSettings.General;
            JournalPlugInSettingList = plugInListDefaultSettings.Journal;
            ActionPlugInSettingList = plugInListDefaultSettings.Action;
            LookupPlugInSettingList = plugInListDefaultSettings.LookUp;
            MissedCallsPlugInSettingList = plugInListDefaultSettings.MissedCalles;

            // Apply settings to settings list
            this.ApplySettingsToList(true);
        }

        public bool IsPlugInSettingsChanged
        {
            // The setter raises PropertyChanged on every assignment, even when the value is
            // unchanged.
            get { return m_HasChanged; }
            set
            {
                m_HasChanged = value;
                OnPropertyChanged(() => IsPlugInSettingsChanged);
            }
        }

        public void SettingsAppliedOrCanceled()
        {
            // Clears only the five category flags; IsPlugInSettingsChanged is left alone, and
            // callers such as CancelEditPlugInSettings clear it themselves.
            ActionSettingsChanged = false;
            GeneralSettingsChanged = false;
            JournalSettingsChanged = false;
            LookupSettingsChanged = false;
            MissedCallsSettingsChanged = false;
        }

        /// <summary>
        /// Picks the working list by the category base class of T, then returns the entry whose
        /// runtime type equals T, or null when there is none. IsSubclassOf is strict, so passing a
        /// category base class itself matches no branch and throws. OnlinePlugInSettingModel
        /// entries share one type, so they are chosen by name:
        /// GetSettingModel&lt;OnlinePlugInSettingModel&gt;("X") returns the online entry whose
        /// description equals "X".
        /// </summary>
        public T GetSettingModel<T>(string pOnlineLookupName = "") where T : CallMonitorPlugInSettingModelBase
        {
            if (typeof(T).IsSubclassOf(typeof(GeneralPlugInSettingModelBase)))
            {
                return this.GeneralPlugInSettingList.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }
            if (typeof(T).IsSubclassOf(typeof(ActionPlugInSettingModelBase)))
            {
                return this.ActionPlugInSettingList.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }
            if (typeof(T).IsSubclassOf(typeof(JournalPlugInSettingModelBase)))
            {
                return this.JournalPlugInSettingList.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }
            if (typeof(T).IsSubclassOf(typeof(LookUpPlugInSettingModelBase)))
            {
                // Several online entries can exist side by side, so the type alone cannot pick
                // one; the name check comes before the search.
                if (typeof(T) == typeof(OnlinePlugInSettingModel))
                {
                    if (pOnlineLookupName.IsNullOrEmpty())
                    {
                        throw new ArgumentException("Parameter must specify the name of the online lookup plugin.");
                    }

                    // Entries that are not online models never match, so a name with no matching
                    // online entry gives null.
                    return this.LookupPlugInSettingList.Find(plugin =>
                    {
                        if (plugin is OnlinePlugInSettingModel)
                        {
                            return ((OnlinePlugInSettingModel)plugin).OnlinePlugInSettingSpecificDescription == pOnlineLookupName;
                        }
                        return false;
                    }) as T;
                }
                else
                {
                    return this.LookupPlugInSettingList.Find(plugin => plugin.GetType() == typeof(T)) as T;
                }
            }
            if (typeof(T).IsSubclassOf(typeof(MissedCallsPlugInSettingModelBase)))
            {
                return this.MissedCallsPlugInSettingList.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }

            throw new ArgumentException("Given type is not a known settings type.");
        }

        /// <summary>
        /// Same dispatch and matching as GetSettingModel, but it searches the stored lists on the
        /// settings Default instances instead of the working lists.
        /// </summary>
        public T GetSettingModelRef<T>(string pOnlineLookupName = "") where T : CallMonitorPlugInSettingModelBase
        {
            if (typeof(T).IsSubclassOf(typeof(GeneralPlugInSettingModelBase)))
            {
                return this.GeneralPlugInSettingListRef.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }
            if (typeof(T).IsSubclassOf(typeof(ActionPlugInSettingModelBase)))
            {
                return this.ActionPlugInSettingListRef.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }
            if (typeof(T).IsSubclassOf(typeof(JournalPlugInSettingModelBase)))
            {
                return this.JournalPlugInSettingListRef.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }
            if (typeof(T).IsSubclassOf(typeof(LookUpPlugInSettingModelBase)))
            {
                if (typeof(T) == typeof(OnlinePlugInSettingModel))
                {
                    if (pOnlineLookupName.IsNullOrEmpty())
                    {
                        throw new ArgumentException("Parameter must specify the name of the online lookup plugin.");
                    }

                    return this.LookupPlugInSettingListRef.Find(plugin =>
                    {
                        if (plugin is OnlinePlugInSettingModel)
                        {
                            return ((OnlinePlugInSettingModel)plugin).OnlinePlugInSettingSpecificDescription == pOnlineLookupName;
                        }
                        return false;
                    }) as T;
                }
                else
                {
                    return this.LookupPlugInSettingListRef.Find(plugin => plugin.GetType() == typeof(T)) as T;
                }
            }
            if (typeof(T).IsSubclassOf(typeof(MissedCallsPlugInSettingModelBase)))
            {
                return this.MissedCallsPlugInSettingListRef.Find(plugin => plugin.GetType() == typeof(T)) as T;
            }

            throw new ArgumentException("Given type is not a known settings type.");
        }

        public void UpdateSettings<T>(Action<T> pAction) where T : CallMonitorPlugInSettingModelBase
        {
            // Runs the action on the working model first and then on the stored model, so both
            // copies stay the same without a ApplySettingsToList pass. Nothing is saved, and the
            // change flags are not touched.
            T workingModel;
            T storedModel;

            // Both lookups pass no online lookup name, so for T = OnlinePlugInSettingModel this
            // throws ArgumentException before the action runs. If a model is missing, the action
            // receives null.
            workingModel = this.GetSettingModel<T>();
            storedModel = this.GetSettingModelRef<T>();

            // If the action throws on the working model, the stored model is left unchanged.
            pAction.Invoke(workingModel);
            pAction.Invoke(storedModel);
        }

        public void EndEditPlugInSettings()
        {
            // Apply settings to settings list
            this.ApplySettingsToList(true);

            // Save plugins settings
            GeneralPlugInSettings.Default.Save();
            JournalPlugInSettings.Default.Save();
            ActionPlugInSettings.Default.Save();
            LookupPlugInSettings.Default.Save();
            MissedCallsPlugInSetting.Default.Save();
            // Only the overall flag is cleared here; the category flags keep their values until
            // SettingsAppliedOrCanceled runs.
            this.IsPlugInSettingsChanged = false;
        }

        public void CancelEditPlugInSettings()
        {
            // Reads the stored model directly from the store, not from the working list.
            DebugHelper.WriteLine("Monitoring Active: " + ((ApplicationSettingsPlugInSettingModel)GeneralPlugInSettings.Default.GeneralPlugInModelList.Find(p => p is ApplicationSettingsPlugInSettingModel)).IsMonitoringActive);

            // Apply settings to settings list
            this.ApplySettingsToList(false);

            this.SettingsAppliedOrCanceled();
            this.IsPlugInSettingsChanged = false;
        }

        // Applies the settings to the settings list either from the tmp object or vice versa
        private void ApplySettingsToList(bool pCopyFromTmp)
        {
            // Walks the working lists and pairs each entry with its stored counterpart: by exact
            // type, or by description for online lookups. With pCopyFromTmp true, working values
            // go into the stored models; with false, stored values go into the working models.
            // Stored entries that have no working counterpart are not visited.
            GeneralPlugInSettingModelBase generalPlugIn;
            JournalPlugInSettingModelBase journalPlugin;
            ActionPlugInSettingModelBase actionPlugin;
            LookUpPlugInSettingModelBase lookupPlugin;
            MissedCallsPlugInSettingModelBase missedCallsPlugin;

            foreach (GeneralPlugInSettingModelBase plugin in this.GeneralPlugInSettingList)
            {
                generalPlugIn = GeneralPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());

                if (pCopyFromTmp)
                {
                    DeepCopy(plugin, generalPlugIn);
                }
                else
                {
                    DeepCopy(generalPlugIn, plugin);
                }
            }

            foreach (JournalPlugInSettingModelBase plugin in this.JournalPlugInSettingList)
            {
                journalPlugin = JournalPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());

                if (pCopyFromTmp)
                {
                    DeepCopy(plugin, journalPlugin);
                }
                else
                {
                    DeepCopy(journalPlugin, plugin);
                }
            }

            foreach (ActionPlugInSettingModelBase plugin in this.ActionPlugInSettingList)
            {
                actionPlugin = ActionPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());

                if (pCopyFromTmp)
                {
                    DeepCopy(plugin, actionPlugin);
                }
                else
                {
                    DeepCopy(actionPlugin, plugin);
                }
            }

            foreach (LookUpPlugInSettingModelBase plugin in this.LookupPlugInSettingList)
            {
                if (plugin is OnlinePlugInSettingModel)
                {
                    lookupPlugin = LookupPlugInSettingListRef.Find(elem =>
                    {
                        if (elem is OnlinePlugInSettingModel)
                        {
                            // The match uses the working entry's description through Equals
                            // against each stored online entry's description.
                            return ((OnlinePlugInSettingModel)plugin).OnlinePlugInSettingSpecificDescription.Equals(((OnlinePlugInSettingModel)elem).OnlinePlugInSettingSpecificDescription);
                        }
                        return false;
                    });
                }
                else
                {
                    lookupPlugin = LookupPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());
                }

                if (pCopyFromTmp)
                {
                    DeepCopy(plugin, lookupPlugin);
                }
                else
                {
                    DeepCopy(lookupPlugin, plugin);
                }
            }

            foreach (MissedCallsPlugInSettingModelBase plugin in this.MissedCallsPlugInSettingList)
            {
                missedCallsPlugin = MissedCallsPlugInSettingListRef.Find(elem => elem.GetType() == plugin.GetType());

                if (pCopyFromTmp)
                {
                    DeepCopy(plugin, missedCallsPlugin);
                }
                else
                {
                    DeepCopy(missedCallsPlugin, plugin);
                }
            }
        }

        // Deep copies the settings from one settings object into another
        private static void DeepCopy<T>(T pObj, T pResultObj)
        {
            // A null source is logged and skipped, so the target keeps its previous values.
            if (pObj == null)
            {
                DebugHelper.WriteLine("pObj cannot be null");
                return;
            }

            Process(pObj, pResultObj);
        }

        /// <summary>
        /// Copies field by field, using the source object's runtime type. GetFields returns that
        /// type's public and non-public instance fields, including inherited public and protected
        /// ones, but not private fields declared in base classes. That is why the activation flag
        /// is copied explicitly through its property.
        /// </summary>
        private static void Process(object pObj, object pResultObj)
        {
            Type t;
            FieldInfo[] finfo;

            t = pObj.GetType();
            finfo = t.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            (pResultObj as CallMonitorPlugInSettingModelBase).IsPlugInSettingActivated = (pObj as CallMonitorPlugInSettingModelBase).IsPlugInSettingActivated;

            foreach (var f in finfo)
            {
                // The TAPI line list gets a new list of cloned adapters, so the source and target
                // never share the list or its adapters. A null source list leaves the target's
                // list as it is.
                if (f.FieldType == typeof(TapiLineAdapterList))
                {
                    TapiLineAdapterList lines;

                    lines = (TapiLineAdapterList)f.GetValue(pObj);

                    if (lines != null)
                    {
                        TapiLineAdapterList tempLines;

                        tempLines = new TapiLineAdapterList();
                        tempLines.AddRange(lines.Select(adapter => adapter.CloneAdapter()).ToList());

                        f.SetValue(pResultObj, tempLines);
                    }
                }
                else
                {
                    // Every other field is assigned directly, so reference-type values other than
                    // the line list end up shared between both models. Null source values are
                    // skipped, so a null never clears a value in the target.
                    var value = f.GetValue(pObj);
                    if (value != null)
                    {
                        f.SetValue(pResultObj, value);
                    }
                }
            }
        }

        #endregion

        #region Events

        #region Settings Changed

        /// <summary>
        /// Recomputes the dirty flag of the selected category only. Each working entry is compared
        /// with its stored counterpart using the model's Equals, and the loop stops at the first
        /// difference. For example, with two Journal entries where the first matches and the second
        /// differs, JournalSettingsChanged ends true. If every entry matches, the flag ends false;
        /// an empty list leaves it unchanged.
        /// </summary>
        public void OnSettingChanged(object pSender, PropertyChangedEventArgs pArgs)
        {
            ActionPlugInSettingModelBase actionPlugin;
            JournalPlugInSettingModelBase journalPlugin;
            GeneralPlugInSettingModelBase generalPlugIn;
            LookUpPlugInSettingModelBase lookupPlugin;
            MissedCallsPlugInSettingModelBase missedCallsPlugin;

            if (CurrentSelectedSettingView == SettingsType.Action)
            {
                foreach (ActionPlugInSettingModelBase plugin in this.ActionPlugInSettingList)
                {
                    actionPlugin = ActionPlugInSettingListRef.Find(p => p.GetType() == plugin.GetType());

                    ActionSettingsChanged = !plugin.Equals(actionPlugin);
                    if (ActionSettingsChanged) break;
                }
            }
            else if (CurrentSelectedSettingView == SettingsType.Journal)
            {
                foreach (JournalPlugInSettingModelBase plugin in this.JournalPlugInSettingList)
                {
                    journalPlugin = JournalPlugInSettingListRef.Find(elem => (elem.GetType() == plugin.GetType()));

                    JournalSettingsChanged = !plugin.Equals(journalPlugin);
                    if (JournalSettingsChanged) break;
                }
            }
            else if (CurrentSelectedSettingView == SettingsType.General)
            {
                foreach (GeneralPlugInSettingModelBase plugin in this.GeneralPlugInSettingList)
                {
                    generalPlugIn = GeneralPlugInSettingListRef.Find(p => p.GetType() == plugin.GetType());

                    GeneralSettingsChanged = !plugin.Equals(generalPlugIn);
                    if (GeneralSettingsChanged) break;
                }
            }
            else if (CurrentSelectedSettingView == SettingsType.Missed)
            {
                foreach (MissedCallsPlugInSettingModelBase plugin in this.MissedCallsPlugInSettingList)
                {
                    missedCallsPlugin = MissedCallsPlugInSettingListRef.Find(p => p.GetType() == plugin.GetType());

                    MissedCallsSettingsChanged = !plugin.Equals(missedCallsPlugin);
                    if (MissedCallsSettingsChanged) break;
                }
            }
            else if (CurrentSelectedSettingView == SettingsType.Lookup)
            {
                foreach (LookUpPlugInSettingModelBase plugin in this.LookupPlugInSettingList)
                {
                    // Online lookups are paired by description, the same way ApplySettingsToList
                    // pairs them, so each online entry is compared with its own stored
                    // counterpart.
                    if (plugin is OnlinePlugInSettingModel)
                    {
                        lookupPlugin = LookupPlugInSettingListRef.Find(p =>
                        {
                            OnlinePlugInSettingModel _plugin = p as OnlinePlugInSettingModel;

                            if (_plugin == null)
                            {
                                return false;
                            }

                            return _plugin.OnlinePlugInSettingSpecificDescription == ((OnlinePlugInSettingModel)plugin).OnlinePlugInSettingSpecificDescription;
                        });
                    }
                    else
                    {
                        lookupPlugin = LookupPlugInSettingListRef.Find(p => p.GetType() == plugin.GetType());
                    }

                    LookupSettingsChanged = !plugin.Equals(lookupPlugin);
                    if (LookupSettingsChanged) break;
                }
            }

            // The overall flag combines all five category flags, so a category that is still dirty
            // keeps it true even when the current view now matches its stored values.
            this.IsPlugInSettingsChanged = ActionSettingsChanged || GeneralSettingsChanged || JournalSettingsChanged || MissedCallsSettingsChanged || LookupSettingsChanged;
        }

        public void OnActionSettingsChanged(object pSender, PropertyChangedEventArgs pE)
        {
            // Unlike OnSettingChanged, these handlers compare nothing; any notification marks the
            // category, and the whole repository, as changed.
            this.ActionSettingsChanged = true;
            this.IsPlugInSettingsChanged = true;
        }

        public void OnGeneralSettingsChanged(object pSender, PropertyChangedEventArgs pE)
        {
            // Marks General as changed without comparing against the stored models.
            this.GeneralSettingsChanged = true;
            this.IsPlugInSettingsChanged = true;
        }

        public void OnJournalSettingsChanged(object pSender, PropertyChangedEventArgs pE)
        {
            // Marks Journal as changed without comparing against the stored models.
            this.JournalSettingsChanged = true;
            this.IsPlugInSettingsChanged = true;
        }

        public void OnLookupSettingsChanged(object pSender, PropertyChangedEventArgs pE)
        {
            // Marks Lookup as changed without comparing against the stored models.
            this.LookupSettingsChanged = true;
            this.IsPlugInSettingsChanged = true;
        }

        public void OnMissedCallsSettingsChanged(object pSender, PropertyChangedEventArgs pE)
        {
            // Marks missed calls as changed without comparing against the stored models.
            this.MissedCallsSettingsChanged = true;
            this.IsPlugInSettingsChanged = true;
        }

        #endregion

        #endregion
    }
}
