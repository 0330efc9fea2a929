/*
 * Shows a Windows event log in a WPF view through a handler that is created on first use, and
 * exposes the loaded entries as a collection view that can be filtered and grouped. The
 * constructor calls FullRefresh. That first access creates the handler, subscribes to its events,
 * starts the watcher when auto-updating is on, and then reads up to the count given by
 * LogLoadSize. The handler's events flow back into the view: added entries either rebuild the view
 * or trigger a throttled Refresh, removals refresh it, and count changes re-raise EntryCount.
 * Commands cover clearing the log, XML export and import, copying, opening properties and toggling
 * the watcher. Derived classes supply clipboard copying, grouping, the property window and,
 * optionally, the log name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Jam.Diagnostics;
using Jam.Diagnostics.Logging.WindowsEventLog;
using Jam.Diagnostics.SimpleWindowsEventLog;
using Jam.Forms;
using Jam.IO;
using Jam.Observables;
using Jam.Reflection;
using Jam.UI.Commands;
using Jam.Properties;

namespace Jam.UI.Logging
{
    /// <summary>
    /// ViewModel für eine DetailWindows EventLog Viewer
    /// </summary>
    /// <typeparam name="T">EventLogEntryBase-Class</typeparam>
    /// <typeparam name="TData">Data Object Clas</typeparam>
    public abstract partial class EventLogViewModelBase<T, TData> : ObservableObject, IDisposable
        where T : EventLogEntryBase<TData>, new()
        where TData : class, ILogObjectAdapterWindowsEventLog
    {
        #region constants and statics

        /// <summary>
        /// Batch size for LoadNextEntries, and also the threshold in EventLogHandlerEntriesAdded. A
        /// batch of at least this many entries, or any batch while fewer than this many are loaded,
        /// rebuilds the whole view instead of refreshing it.
        /// </summary>
        private const int cEntriesToRead = 1000;

        #endregion

        #region instance fields

        /// <summary>
        /// Set to false whenever the view is rebuilt, and set back to true by the handler's
        /// LoadingDetailsCompleted event.
        /// </summary>
        private bool m_AllDetailsLoaded;
        private ICommand m_ClearEventLogCommand;
        /// <summary>
        /// Starts as an empty view, so Refresh calls and bindings have a non-null target before any
        /// entries arrive.
        /// </summary>
        private ICollectionView m_CollectionViewSourceEntries = new ListCollectionView(new List<T>());
        private string m_FilterString;
        private ICommand m_CopySelectedEntriesCommand;
        /// <summary>
        /// Filled lazily by the EventLogHandler property, which also wires the event subscriptions,
        /// so code should go through that property.
        /// </summary>
        private EventLogHandler<T, TData> m_EventLogHandler;
        private ICommand m_ExportEventLogCommand;
        private ICommand m_FullRefreshCommand;
        private ICommand m_ImportEventLogCommand;
        private Boolean m_IsFiltered;
        private Boolean m_IsItemsGrouping;
        /// <summary>
        /// Defaults to true, so the watcher is started as soon as the handler is created.
        /// </summary>
        private Boolean m_IsAutoUpdating = true;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first small batch always sees far more than 700 ms
        /// elapsed and triggers a Refresh.
        /// </summary>
        private DateTime m_LastEntryAddTime;
        private LogLoadSize m_LogLoadSize;
        private Collection<LogLoadSize> m_LogLoadSizes;
        private MessageFilter m_MessageFilter;
        private Collection<MessageFilter> m_MessageFilters;
        /// <summary>
        /// Entries from small batches that have arrived since the last Refresh. It is reset to 0 on
        /// each throttled refresh.
        /// </summary>
        private int m_NotYetAddedEntriesCount;
        private ICommand m_OpenEventViewerCommand;
        private ICommand m_OpenPropertiesCommand;
        private ObservableCollection<T> m_SelectedEntries = new ObservableCollection<T>();
        /// <summary>
        /// The default value of Visibility is Visible, so the filter box shows until this is set.
        /// </summary>
        private Visibility m_ShowFilter;
        private ICommand m_ToggleWatcherCommand;

        #endregion

        #region construction and destruction

        /// <summary>
        /// Ctor
        /// </summary>
        protected EventLogViewModelBase()
        {
            // The fields are set directly rather than through the properties, so the setters'
            // Refresh and LoadEntriesUpToLogLoadSize do not run before the handler is set up by FullRefresh.
            this.m_MessageFilter = MessageFilter.All;
            // FullRefresh on the next line reads up to the entry count this value casts to.
            this.m_LogLoadSize = LogLoadSize.VerySmall;
            // When the log name is blank no handler exists and this returns without loading
            // anything.
            this.FullRefresh();
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~EventLogViewModelBase()
        {
            // Passing false skips the handler, so the finalizer only marks the object as disposed.
            this.Dispose(false);
        }

        #endregion

        #region implemented interfaces

        /// <summary>
        /// Makes a second call to Dispose a no-op.
        /// </summary>
        private Boolean m_disposed;

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // The managed cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gibt an, ob alle Details der EventLogEntrys geladen sind
        /// </summary>
        public bool AllDetailsLoaded
        {
            get
            {
                //when in design mode, return true because in design mode there is no
                //"waitable" AllDetailsLoaded-Event
                if (IsInDesignMode) 
                    return true;
                else
                    return m_AllDetailsLoaded;
            }
            set
            {
                // Skipping equal values keeps the rebuild path, which sets false repeatedly, from
                // raising redundant change notifications.
                if (m_AllDetailsLoaded == value)
                    return;

                m_AllDetailsLoaded = value;
                this.OnPropertyChanged(() => this.AllDetailsLoaded);}
        }

        /// <summary>
        /// Command zum löschen des EventLogs
        /// </summary>
        public ICommand ClearEventLogCommand
        {
            get
            {
                // The command is built on the first get and then cached, so every binding shares
                // one instance.
                return this.m_ClearEventLogCommand 
                    ?? (this.m_ClearEventLogCommand = new DelegateCommand(
                        p =>
                            {
                                // Cancel is the default button, so the log is cleared only after
                                // the user explicitly picks OK.
                                var result = MessageBox.Show(Resources.EventLogViewModel_ClearEventLogCommand_Are_you_sure_that_you_want_to_clear_the_complete_event_log_,
                                                             Resources.EventLogViewModel_ClearEventLogCommand_Clear_the_event_log_,
                                                             MessageBoxButton.OKCancel,
                                                             MessageBoxImage.Question,
                                                             MessageBoxResult.Cancel);
                                if (result == MessageBoxResult.OK)
                                {
                                    this.EventLogHandler.ClearLog();
                                    // Resets the reader and reloads, so the view reflects the
                                    // emptied log.
                                    this.FullRefresh();
                                }
                            }));
            }
        }

        /// <summary>
        /// die ICollectionView
        /// </summary>
        public ICollectionView CollectionViewSourceEntries
        {
            get 
            { 
                return this.m_CollectionViewSourceEntries; 
            }
            set 
            {
                // The filter is blanked before the swap and restored after it, so listeners see
                // FilterString change and can reapply it to the new view. If the filter was
                // already empty or null, neither assignment raises a notification, because the
                // FilterString setter ignores equal values.
                string filter = this.FilterString;
                this.FilterString = string.Empty;
                this.m_CollectionViewSourceEntries = value;
                this.OnPropertyChanged(() => CollectionViewSourceEntries);
                this.FilterString = filter;
            }
        }

        /// <summary>
        /// FilterString
        /// </summary>
        public string FilterString
        {
            get 
            { 
                return m_FilterString; 
            }
            set 
            { 
                // Object.Equals also compares null correctly, so setting null twice raises
                // nothing.
                if (Object.Equals(this.m_FilterString, value)) 
                    return;
                m_FilterString = value;
                this.OnPropertyChanged(() => this.FilterString);
            }
        }

        /// <summary>
        /// Command CopySelectedEntriesCommand
        /// </summary>
        public ICommand CopySelectedEntriesCommand
        {
            get
            {
                return this.m_CopySelectedEntriesCommand
                    ?? (this.m_CopySelectedEntriesCommand = new DelegateCommand(
                        p =>
                        {
                            // Passes the live selection; the derived class decides the text
                            // format.
                            this.CopyEntriesToClipboard(this.SelectedEntries);
                        }));
            }
        }

        /// <summary>
        /// Anzahl der geladenen EventLog-Entries
        /// </summary>
        public int EntryCount
        {
            // Counts the entries the handler has loaded, not the rows left visible after
            // filtering.
            get { return this.EventLogHandler.Entries.Count; }
        }

        /// <summary>
        /// Command ExportEventLogCommand
        /// </summary>
        public ICommand ExportEventLogCommand
        {
            get
            {
                return this.m_ExportEventLogCommand
                    ?? (this.m_ExportEventLogCommand = new DelegateCommand(
                        p =>
                        {
                            var dlg = new Microsoft.Win32.SaveFileDialog
                                          {
                                              Filter = FileFilter.GetFilterString(FileFilters.Xml)
                                          };
                            var result = dlg.ShowDialog();
                            // ShowDialog returns a nullable bool, and null or false both mean the
                            // dialog was cancelled.
                            if (result != null && result.Value)
                            {
                                using (new CursorSwitch())
                                {
                                    string filename = dlg.FileName;
                                    // Exports every loaded entry from the handler, not only the
                                    // filtered or selected ones.
                                    SaveEntriesAsXml(this.EventLogHandler.Entries, filename);
                                }
                            }
                        }));
            }
        }

        /// <summary>
        /// Command FullRefreshCommand
        /// </summary>
        public ICommand FullRefreshCommand
        {
            get
            {
                return this.m_FullRefreshCommand
                    ?? (this.m_FullRefreshCommand = new DelegateCommand(
                        p =>
                        {
                            //if the object is a visibility, ignore the command unless it is visible
                            var visible = p as Visibility?;
                            // When the parameter is not a Visibility, visible is null and the
                            // command goes on to the next check.
                            if (visible != null && visible != Visibility.Visible)
                                return;
                            //while auto updating with loaded entries there is nothing to refresh
                            if (this.IsAutoUpdating && this.EntryCount > 0)
                                return;
                            // Reached when auto-updating is off, or when nothing is loaded yet.
                            this.FullRefresh();
                        },
                        p => true));
            }
        }

        /// <summary>
        /// Button visibiliy for button to import Event-Logs
        /// </summary>
        public Visibility ImportEventLogButtonVisibility
        {
            // Always Hidden, so the import button stays invisible even though
            // ImportEventLogCommand works when invoked.
            get { return Visibility.Hidden; }
        }

        /// <summary>
        /// Command ImportEventLogCommand
        /// </summary>
        public ICommand ImportEventLogCommand
        {
            get
            {
                return this.m_ImportEventLogCommand
                    ?? (this.m_ImportEventLogCommand = new DelegateCommand(
                        p =>
                        {
                            // The WinForms dialog is disposed by the using block once the file is
                            // chosen.
                            using (var dialog = new System.Windows.Forms.OpenFileDialog())
                            {
                                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                    using (new Jam.Forms.CursorSwitch())
                                        this.LoadEntriesFromXML(dialog.FileName);
                            }
                        }));
            }
        }

        /// <summary>
        /// Gibt an, ob der der EventLogWatcher die Einträge laufend aktualisiert
        /// </summary>
        public bool IsAutoUpdating
        {
            get 
            {
                return this.m_IsAutoUpdating;
            }
            set
            {
                if (this.m_IsAutoUpdating == value) 
                    return;
                this.m_IsAutoUpdating = value;
                if (this.m_IsAutoUpdating)
                {
                    // Reloads before restarting the watcher, so entries written while it was
                    // stopped get read.
                    this.FullRefresh();
                    this.EventLogHandler.StartWatcher();
                }
                else
                    this.EventLogHandler.StopWatcher();
                this.OnPropertyChanged(() => this.IsAutoUpdating);
            }
        }
        /// <summary>
        /// Gibt an, ob die Einträge gefiltert werden
        /// </summary>
        public bool IsFiltered
        {
            get { return this.m_IsFiltered; }
            set
            {
                if (this.m_IsFiltered == value) 
                    return;
                this.m_IsFiltered = value;
                this.OnPropertyChanged(() => this.IsFiltered);
            }
        }

        /// <summary>
        /// Gibt an, ob die EventLog-Entries gruppiert werden sollen
        /// </summary>
        public bool IsItemsGrouping
        {
            get { return this.m_IsItemsGrouping; }
            set
            {
                if (this.m_IsItemsGrouping == value)
                    return;
                this.m_IsItemsGrouping = value;
                if (this.m_IsItemsGrouping)
                {
                    // Grouping a large view can take a while, so the wait cursor is shown
                    // meanwhile.
                    using (new CursorSwitch())
                    {
                        var stopwatch = Stopwatch.StartNew();
                        // Clearing first leaves exactly one group description.
                        // EventLogHandlerEntriesAdded adds the same description again when it
                        // rebuilds the view.
                        this.CollectionViewSourceEntries.GroupDescriptions.Clear();
                        this.CollectionViewSourceEntries.GroupDescriptions.Add(this.GetDefaultPropertyGroupDescription());
                    }
                }
                else
                    this.CollectionViewSourceEntries.GroupDescriptions.Clear();

                this.OnPropertyChanged(() => this.IsItemsGrouping);
            }
        }

        /// <summary>
        /// Anzahl der maximal zu ladenden Einträge
        /// </summary>
        public LogLoadSize LogLoadSize
        {
            get { return this.m_LogLoadSize; }
            set
            {
                if (this.m_LogLoadSize == value)
                    return;
                this.m_LogLoadSize = value;
                // Notifies before loading, so the UI shows the new size while entries are read.
                this.OnPropertyChanged(() => this.LogLoadSize);
                // Only the difference is read. Lowering the size reads 0 entries and does not
                // remove any already loaded.
                this.LoadEntriesUpToLogLoadSize();
            }
        }

        /// <summary>
        /// Liste der verfügbaren LogLoadSizes
        /// </summary>
        public Collection<LogLoadSize> LogLoadSizes
        {
            get
            {
                if (this.m_LogLoadSizes == null)
                {
                    this.m_LogLoadSizes = new Collection<LogLoadSize>();
                    // Enum.GetValues returns the values ordered by their underlying numbers, so
                    // the list appears in that order.
                    foreach (var maxItemCount in Enum.GetValues(typeof(LogLoadSize)))
                    {
                        var value = (LogLoadSize)maxItemCount;
                        this.m_LogLoadSizes.Add(value);
                    }
                }
                return this.m_LogLoadSizes;
            }
        }

        /// <summary>
        /// Der verwendete MessageFilter
        /// </summary>
        public MessageFilter MessageFilter
        {
            get { return this.m_MessageFilter; }
            set
            {
                if (this.m_MessageFilter == value)
                    return;
                this.m_MessageFilter = value;
                this.OnPropertyChanged(() => this.MessageFilter);
                // Refresh reruns the view's filter on every entry, so the new message filter takes
                // effect at once.
                this.OnFilterChanged();
            }
        }

        /// <summary>
        /// Liste der verfügbaren MessageFilter
        /// </summary>
        public Collection<MessageFilter> MessageFilters
        {
            get
            {
                if (this.m_MessageFilters == null)
                {
                    this.m_MessageFilters = new Collection<MessageFilter>();
                    foreach (MessageFilter value in Enum.GetValues(typeof(MessageFilter)))
                    {
                        this.m_MessageFilters.Add(value);
                    }
                }
                return this.m_MessageFilters;
            }
        }

        /// <summary>
        /// Command OpenEventViewerCommand
        /// </summary>
        public ICommand OpenEventViewerCommand
        {
            get
            {
                return this.m_OpenEventViewerCommand
                    ?? (this.m_OpenEventViewerCommand = new DelegateCommand(
                        p => Files.Exec("eventvwr.exe")));
            }
        }

        /// <summary>
        /// Command OpenPropertiesCommand
        /// </summary>
        public ICommand OpenPropertiesCommand
        {
            get
            {
                return this.m_OpenPropertiesCommand
                    ?? (this.m_OpenPropertiesCommand = new DelegateCommand(
                        p =>
                        {
                            // An empty selection does nothing, and for a multiple selection only
                            // the first entry is shown.
                            if (this.SelectedEntries.Count > 0)
                            {
                                T entry = this.SelectedEntries.First();
                                this.ShowPropertyWindow(entry);
                            }
                        }));
            }
        }

        /// <summary>
        /// Liste der selektierten Items
        /// </summary>
        public ObservableCollection<T> SelectedEntries
        {
            get { return this.m_SelectedEntries; }
            set 
            {
                // ObservableCollection keeps reference equality, so only assigning a different
                // instance notifies.
                if (Equals(this.m_SelectedEntries, value)) 
                    return;

                this.m_SelectedEntries = value; 
                this.OnPropertyChanged(() => this.SelectedEntries);
            }
        }

        /// <summary>
        /// Visibility der Filter-GroupBox
        /// </summary>
        public Visibility ShowFilter
        {
            get { return this.m_ShowFilter; }
            set { this.m_ShowFilter = value; }
        }

        /// <summary>
        /// Command, um den EventLogWatcher zu toggeln
        /// </summary>
        public ICommand ToggleWatcherCommand
        {
            get
            {
                return this.m_ToggleWatcherCommand
                       ?? (this.m_ToggleWatcherCommand = new DelegateCommand(
                                                             p =>
                                                                 {
                                                                     // After calling the watcher method directly, the
                                                                     // IsAutoUpdating setter runs as well. When turning
                                                                     // on, it also calls FullRefresh and StartWatcher
                                                                     // again.
                                                                     if (this.IsAutoUpdating)
                                                                     {
                                                                         this.EventLogHandler.StopWatcher();
                                                                         this.IsAutoUpdating = false;
                                                                     }
                                                                     else
                                                                     {
                                                                         this.EventLogHandler.StartWatcher();
                                                                         this.IsAutoUpdating = true;
                                                                     }
                                                                 }));
            }
        }

        /// <summary>
        /// Der EventLogHandler, wird beim ersten Zugriff erzeugt
        /// </summary>
        private EventLogHandler<T, TData> EventLogHandler
        {
            get
            {
                if (this.m_EventLogHandler == null)
                {
                    // Derived classes can override GetEventLogName to pick the log.
                    String logname = this.GetEventLogName();
                    // A blank name returns null and caches nothing, so the next access tries
                    // again. Most members here use the result without a null check.
                    if (String.IsNullOrWhiteSpace(logname))
                        return null;
                    //
                    EventLogQuery eventsQuery = new EventLogQuery(logname, PathType.LogName, "*");
                    this.m_EventLogHandler = new EventLogHandler<T, TData>(eventsQuery, logname);
                    this.m_EventLogHandler.EntriesAdded += this.EventLogHandlerEntriesAdded;
                    this.m_EventLogHandler.EntriesRemoved += this.EventLogHandlerEntriesRemoved;
                    this.m_EventLogHandler.EntriesCountChanged += this.EventLogHandlerEntriesCountChanged;
                    // The handler signals when it has finished loading details, which releases
                    // AllDetailsLoaded.
                    this.m_EventLogHandler.LoadingDetailsCompleted += (pSender, pArgs) => AllDetailsLoaded = true;
                    // Applies the default auto-updating state as soon as the handler exists.
                    if (this.IsAutoUpdating)
                        this.m_EventLogHandler.StartWatcher();
                }
                return this.m_EventLogHandler;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Kopiert die Einträge in die Zwischenablage
        /// </summary>
        /// <param name="pEntries"></param>
        protected abstract void CopyEntriesToClipboard(IEnumerable<T> pEntries);

        /// <summary>
        /// Gibt die Standard-PropertyGroupDescription zurück
        /// </summary>
        /// <returns></returns>
        protected abstract PropertyGroupDescription GetDefaultPropertyGroupDescription();

        /// <summary>
        /// Zeigt die Eigenschaften des Eintrags an
        /// </summary>
        /// <param name="pEntry"></param>
        protected abstract void ShowPropertyWindow(T pEntry);

        /// <summary>
        /// Lädt alle Einträge des EventLogs erneut, aktualisiert die ListView
        /// </summary>
        public void FullRefresh()
        {
            // A null handler means the log name is blank, so there is nothing to refresh.
            if (this.EventLogHandler == null)
                return;
            // Restarts reading from the beginning of the log before the load below.
            this.EventLogHandler.ResetEventLogReader();
            this.LoadEntriesUpToLogLoadSize();
        }

        /// <summary>
        /// Lädt die EventLogEntrys aus einer XML-Datei
        /// </summary>
        /// <param name="pFilename"></param>
        public void LoadEntriesFromXML(string pFilename)
        {
            var entries = new List<T>();
            // A missing file yields an empty list, so the view is still replaced and shows
            // nothing.
            if (File.Exists(pFilename))
            {
                // The element type and the list type are passed as the types the serializer should
                // expect.
                var deserializedEntries = ReflectionUtils.DeserializeFromXML<List<T>>(File.ReadAllText(pFilename), new List<Type> { typeof (T), typeof (List<T>) });
                entries.AddRange(deserializedEntries);
            }
            // The new view gets no Filter and no grouping; the CollectionViewSourceEntries setter
            // re-applies only FilterString.
            this.CollectionViewSourceEntries = new ListCollectionView(entries);
        }

        /// <summary>
        /// Lädt die nächsten Einträge des EventLog
        /// </summary>
        public void LoadNextEntries()
        {
            // Reads one more batch of up to cEntriesToRead entries; the handler's events then
            // update the view.
            this.EventLogHandler.ReadNextEventLogEntries(cEntriesToRead);
        }

        /// <summary>
        /// Liest den maximal möglichen EventLog, aktualisiert die ListView
        /// </summary>
        public void ReadMaxEventLog()
        {
            // Reads the full size on top of what is already loaded. For example, with a size worth
            // 5000 and 1200 loaded, up to 5000 more are requested, whereas LoadEntriesUpToLogLoadSize would
            // request 3800.
            this.EventLogHandler.ReadNextEventLogEntries((int)this.LogLoadSize);
        }

        /// <summary>
        /// In diese Methode können Ressourcen explizit freigegeben werden
        /// </summary>
        /// <param name="pDisposing"></param>
        protected virtual void Dispose(Boolean pDisposing)
        {
            // Repeated calls return here, so the handler is disposed at most once.
            if (this.m_disposed) 
                return;
            if (pDisposing)
            {
                // Reaching the handler through the property can create it first, if it was never
                // created before.
                this.EventLogHandler.Dispose();
            }
            this.m_disposed = true;
        }

        /// <summary>
        /// Gibt den EvenLogName des EventLogs zurück, der angezeigt werden soll
        /// </summary>
        /// <returns></returns>
        protected virtual string GetEventLogName()
        {
            // In the designer the Application log is shown, so no configuration is needed there.
            if (IsInDesignMode)
                return "Application";
            else
                return WindowsEventLog.Log;
        }

        private static void SaveEntriesAsXml(IEnumerable<T> pEntries, string pFilename)
        {
            // Serializes the given entries to one XML string and writes it in a single call.
            String xml = ReflectionUtils.SerializeAsXML(pEntries);
            Files.SaveToTxtFile(xml, pFilename, true, false);
        }

        #endregion

        #region eventHandling

        /// <summary>
        /// EventHandler, wenn neue Einträge zum Log hinzugekommen sind
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void EventLogHandlerEntriesAdded(object pSender, EventArgs<List<T>> pE)
        {
            Stopwatch stopwatch;
            // The view is rebuilt for a large batch, or while the log is still small. For example,
            // with 200 entries loaded, a batch of 3 rebuilds; with 5000 loaded, a batch of 3 falls
            // through to the throttled refresh.
            if (pE.ReferencedObject != null && (pE.ReferencedObject.Count >= cEntriesToRead || this.EntryCount < cEntriesToRead))
            {
                // The new view's entries must load their details again, so the flag is cleared
                // until the handler reports completion.
                this.AllDetailsLoaded = false;
                stopwatch = Stopwatch.StartNew();

                // A fresh view over the handler's list replaces the old one, so sorting and
                // grouping start from that list.
                var collectionViewEntries = new ListCollectionView(this.EventLogHandler.Entries);
                if (this.IsItemsGrouping)
                    collectionViewEntries.GroupDescriptions.Add(this.GetDefaultPropertyGroupDescription());

                // ApplyFilter decides per entry whether the view shows it.
                collectionViewEntries.Filter = ApplyFilter;
                stopwatch.Restart();
                // The setter re-applies FilterString to the new view, then the method returns
                // without throttling.
                this.CollectionViewSourceEntries = collectionViewEntries;
                return;
            }

            if (pE.ReferencedObject != null)
                this.m_NotYetAddedEntriesCount += pE.ReferencedObject.Count;
            var timeSpan = DateTime.Now.Subtract(this.m_LastEntryAddTime);
            // The view refreshes when over 700 ms have passed since the last refresh, or when more
            // than 10 entries are pending. For example, 3 entries arriving 200 ms after a refresh
            // make the count 3, with no refresh; 9 more make it 12 and trigger a refresh. Entries
            // still pending are shown only when a later event triggers a refresh.
            if (timeSpan.TotalMilliseconds > 700 || this.m_NotYetAddedEntriesCount > 10)
            {
                this.CollectionViewSourceEntries.Refresh();
                this.m_NotYetAddedEntriesCount = 0;
                m_LastEntryAddTime = DateTime.Now;
            }
        }

        private void EventLogHandlerEntriesRemoved(object pSender, EventArgs<List<T>> pE)
        {
            // Refreshing makes the view drop rows whose entries the handler removed from its list.
            this.CollectionViewSourceEntries.Refresh();
        }
        
        /// <summary>
        /// lädt die nächsten Einträge aus dem EventLog
        /// </summary>
        private void LoadEntriesUpToLogLoadSize()
        {
            //load more entries
            int loadEntryCount = Math.Max((int)this.LogLoadSize - this.EntryCount, 0);
            // Reads only the shortfall, so repeated calls do not exceed the size. For example, a
            // size worth 5000 with 1200 loaded reads 3800, and with 6000 loaded reads 0.
            this.EventLogHandler.ReadNextEventLogEntries(loadEntryCount);
        }

        /// <summary>
        /// wird aufgerufen, wenn sich der Message-Filter ändert
        /// </summary>
        private void OnFilterChanged()
        {
            // Refreshing reruns ApplyFilter, so the new MessageFilter is applied to the current
            // view.
            this.CollectionViewSourceEntries.Refresh();
        }

        /// <summary>
        /// EventHandler, wenn sich die Anzahl der Einträge geändert hat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="count"></param>
        private void EventLogHandlerEntriesCountChanged(object sender, EventArgs<int> count)
        {
            // Only re-raises EntryCount, which reads the count again from the handler; the count
            // passed in is not used.
            OnPropertyChanged(() => EntryCount);
        }

        #endregion
    }
}
