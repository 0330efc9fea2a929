using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Interactivity;
using Jam.Observables;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Settings;

namespace SmartCallMonitorApplication.GUI.SettingsDialog
{
    internal class SettingsDialogNavigationItemViewModel : ObservableObject
    {
        private ViewModelServiceLocator mViewModelServiceLocator;
        private bool mIsAdvancedSettings;
        private NavigationItem mParentSelectedNavigationItem;
        private SettingPlugInRepository mSettingPlugInRepository;
        private CallMonitorPlugInSettingViewModelBase mCallMonitorPlugInSettingViewModelBase;
        private ObservableCollection<CallMonitorPlugInSettingViewModelBase> mCallList;

        /// <summary>
        /// Erfrage, ob die Einstellungen für Fortgeschrittene gelten
        /// Zeige nur in dem Fall die Einstellungen an, 
        /// die nur von Fortgeschrittenen benutzt werden sollten.
        /// </summary>
        public bool IsAdvancedSettings
        {
            get { return mIsAdvancedSettings;}
            set
            {
                if (mIsAdvancedSettings == value) return;
                mIsAdvancedSettings = value;
                // No list item is selected yet before a navigation item has been chosen.
                if (SelectedListItem != null)
                    SelectedListItem.IsAdvancedSettings = value;
                OnPropertyChanged(() => IsAdvancedSettings);
                // Needs CollectionViewSourceForTabControl, which only exists after InitFilter has
                // run; the view is refreshed so the filter runs again with the new flag.
                if (CollectionViewSourceForTabControl != null)
                    OnFilterChanged();
            }
        }

        /// <summary>
        /// Der aktuell gewählte Eintrag im Navigationsbereich
        /// </summary>
        public NavigationItem ParentSelectedNavigationItem
        {
            get { return mParentSelectedNavigationItem;}
            set
            {
                // Reassigning the same item does nothing; OnDefaultSettingsLoaded relies on this
                // by going through null.
                if (mParentSelectedNavigationItem == value) return;

                // Behebe das Speichern von gewonnenen Daten erst 
                // beim klick auf irgendeinen Toggle-Container 
                if (mCallList != null)
                {
                    // Detach the handlers from the instances attached on the earlier selection.
                    foreach (var callPlugInSettings in mCallList)
                        callPlugInSettings.PropertyChanged -= SettingPlugInRepository.OnSettingChanged;
                }

                mParentSelectedNavigationItem = value;
                OnPropertyChanged(() => ParentSelectedNavigationItem);
                mCallList = CallList;

                if (mParentSelectedNavigationItem != null)
                {
                    // The same collection gets the handlers, is assigned to SelectedListItem and
                    // is handed to the filter.
                    foreach (var callPlugInSettings in mCallList)
                        callPlugInSettings.PropertyChanged += SettingPlugInRepository.OnSettingChanged;

                    // CallList returns null for an unknown Name and holds no item for an empty
                    // plug-in list, so this line throws in both cases.
                    SelectedListItem = mCallList[0];
                    
                    InitFilter();
                }
            }
        }

        /// <summary>
        /// Die gesamte Einstellungsaufnamen
        /// </summary>
        public SettingPlugInRepository SettingPlugInRepository
        {
            get { return mSettingPlugInRepository;}
            set
            {
                mSettingPlugInRepository = value;
                OnPropertyChanged(() => SettingPlugInRepository);
                // CallList is derived from the repository, so bindings to it are told to read it
                // again.
                OnPropertyChanged(() => CallList);
            }
        }

        /// <summary>
        /// Eine Liste an Einstellungen  
        /// </summary>
        public ObservableCollection<CallMonitorPlugInSettingViewModelBase> CallList
        {
            get
            {
                if (ParentSelectedNavigationItem == null)
                {
                    return null;
                }

                // A new locator on each read means no view model is reused between reads.
                mViewModelServiceLocator = new ViewModelServiceLocator();
                ObservableCollection<CallMonitorPlugInSettingViewModelBase> callPlugInList = new ObservableCollection<CallMonitorPlugInSettingViewModelBase>();
                // These names must match the navigation items' Name values exactly; any other name
                // leaves the list empty as null.
                switch (ParentSelectedNavigationItem.Name)
                {
                    case "Action":
                        foreach (ActionPlugInSettingModelBase actionPlugInSettingModelBase in SettingPlugInRepository.ActionPlugInSettingList)
                            callPlugInList.Add(mViewModelServiceLocator.GetViewModel(actionPlugInSettingModelBase));
                        SettingPlugInRepository.CurrentSelectedSettingView = SettingsType.Action;
                        break;
                    case "General":
                        foreach (GeneralPlugInSettingModelBase generalPlugInSettingModelBase in SettingPlugInRepository.GeneralPlugInSettingList)
                            callPlugInList.Add(mViewModelServiceLocator.GetViewModel(generalPlugInSettingModelBase));
                        SettingPlugInRepository.CurrentSelectedSettingView = SettingsType.General;
                        break;
                    case "Journal":
                        foreach (JournalPlugInSettingModelBase journalPlugInSettingModelBase in SettingPlugInRepository.JournalPlugInSettingList)
                            callPlugInList.Add(mViewModelServiceLocator.GetViewModel(journalPlugInSettingModelBase));
                        SettingPlugInRepository.CurrentSelectedSettingView = SettingsType.Journal;
                        break;
                    case "LookUp":
                        foreach (LookUpPlugInSettingModelBase lookUpPlugInSettingModelBase in SettingPlugInRepository.LookupPlugInSettingList)
                            callPlugInList.Add(mViewModelServiceLocator.GetViewModel(lookUpPlugInSettingModelBase));
                        SettingPlugInRepository.CurrentSelectedSettingView = SettingsType.Lookup;
                        break;
                    case "MissedCalls":
                        foreach (MissedCallsPlugInSettingModelBase missedCallsPlugInSettingModelBase in SettingPlugInRepository.MissedCallsPlugInSettingList)
                            callPlugInList.Add(mViewModelServiceLocator.GetViewModel(missedCallsPlugInSettingModelBase));
                        SettingPlugInRepository.CurrentSelectedSettingView = SettingsType.Missed;
                        break;
                    default:
                        return null;
                }

                // Reading CallList has side effects: it sets the repository's
                // CurrentSelectedSettingView and replaces SelectedListItem with the first entry.
                // An empty settings list throws here.
                SelectedListItem = callPlugInList[0];
                OnPropertyChanged(() => SelectedListItem);

                return callPlugInList;
            }
        }

        /// <summary>
        /// erfrage den aktuellen Einstellungsdialog,
        /// der aktuell angezeigt wird
        /// </summary>
        public CallMonitorPlugInSettingViewModelBase SelectedListItem
        {
            get { return mCallMonitorPlugInSettingViewModelBase; }
            set
            {
                // The outgoing item is set to the current mode as well as the incoming one, so
                // both agree with the dialog's advanced flag.
                if (mCallMonitorPlugInSettingViewModelBase != null)
                    mCallMonitorPlugInSettingViewModelBase.IsAdvancedSettings = IsAdvancedSettings;

                mCallMonitorPlugInSettingViewModelBase = value;

                if (mCallMonitorPlugInSettingViewModelBase != null)
                    mCallMonitorPlugInSettingViewModelBase.IsAdvancedSettings = IsAdvancedSettings;

                OnPropertyChanged(() => SelectedListItem);
            }
        }

        /// <summary>
        /// Aktualisiere die Einstellungen (wurden neue gesetzt)
        /// und zeige sie dann auch an
        /// </summary>
        public void OnDefaultSettingsLoaded()
        {
            NavigationItem tmp = ParentSelectedNavigationItem;
            ParentSelectedNavigationItem = null;
            // Setting null first makes the setter pass its equality check, so the same item is
            // applied again and the settings list, handlers and filter are rebuilt from the newly
            // loaded values.
            ParentSelectedNavigationItem = tmp;
        }

        /// <summary>
        /// Initialisiere den Filter
        /// </summary>
        public void InitFilter()
        {
            // A new source replaces the old one on every call, and the earlier handler stays on
            // the discarded instance. Source is the list read on the current selection.
            CollectionViewSourceForTabControl = new CollectionViewSource() { Source = mCallList };
            CollectionViewSourceForTabControl.Filter += ApplyFilter;    
        }

        /// <summary>
        /// Variable für das Filtern der Ansicht im <see cref="TabControl"/>
        /// </summary>
        internal CollectionViewSource CollectionViewSourceForTabControl { get; set; }

        /// <summary>
        /// ItemSource für das Binden von <see cref="TabItem"/> in <see cref="TabControl"/>
        /// </summary>
        public ICollectionView TabControlItemSource
        {
            // Null until InitFilter has run, so reading this before a navigation item is chosen
            // throws.
            get { return CollectionViewSourceForTabControl.View;}
        }

        /// <summary>
        /// Die gefilterte Ausgabe nach den Einstellungen für Base Plugins von Fortgeschrittenen
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void ApplyFilter(object pSender, FilterEventArgs pE)
        {
            CallMonitorPlugInSettingViewModelBase item = (CallMonitorPlugInSettingViewModelBase)pE.Item;

            // Falls der Punkt "Fortgeschritten" gewählt ist, dann werden für alle "nur-Fortgeschritten-Plugins" zum anzeigen
            pE.Accepted = !item.IsOnlyOnAdvancedSettingsShown || IsAdvancedSettings;
        }

        /// <summary>
        /// Filterung ändern
        /// </summary>
        private void OnFilterChanged()
        {
            CollectionViewSourceForTabControl.View.Refresh();
        }
    }
}
