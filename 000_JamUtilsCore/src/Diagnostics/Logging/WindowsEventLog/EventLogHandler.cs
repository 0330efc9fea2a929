using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Threading;

namespace Jam.Diagnostics.Logging.WindowsEventLog
{
    /// <summary>
    /// Reads a Windows event log in batches, newest first, and watches it for new records.
    /// Events are raised on the synchronization context the handler was created on (the UI thread), if any.
    /// </summary>
    /// <typeparam name="T">Type of the entries.</typeparam>
    /// <typeparam name="TData">Type of the object an entry carries.</typeparam>
    public class EventLogHandler<T, TData> : IDisposable
        where T : EventLogEntryBase<TData>, new()
        where TData : class, ILogObjectAdapterWindowsEventLog
    {
        #region fields

        /// <summary>
        /// The query the entries are read with.
        /// </summary>
        private readonly EventLogQuery m_Query;

        /// <summary>
        /// Name of the log.
        /// </summary>
        private readonly string m_LogName;

        /// <summary>
        /// The context events are raised on, or null.
        /// </summary>
        private readonly SynchronizationContext m_Context;

        /// <summary>
        /// The loaded entries, newest first.
        /// </summary>
        private readonly List<T> m_Entries = new List<T>();

        /// <summary>
        /// Reads the next batch.
        /// </summary>
        private EventLogReader m_Reader;

        /// <summary>
        /// Reports new records.
        /// </summary>
        private EventLogWatcher m_Watcher;

        /// <summary>
        /// Whether the handler is disposed.
        /// </summary>
        private bool m_Disposed;

        #endregion

        #region constructor

        /// <summary>
        /// Creates the handler for a log; the query is read newest first.
        /// </summary>
        /// <param name="pQuery">The query the entries are read with.</param>
        /// <param name="pLogName">Name of the log.</param>
        public EventLogHandler(EventLogQuery pQuery, string pLogName)
        {
            m_Query = pQuery;
            m_Query.ReverseDirection = true;
            m_LogName = pLogName;
            m_Context = SynchronizationContext.Current;
        }

        #endregion

        #region events

        /// <summary>
        /// Raised after entries were added to <see cref="Entries"/>; carries the added entries.
        /// </summary>
        public event EventHandler<EventArgs<List<T>>> EntriesAdded;

        /// <summary>
        /// Raised after entries were removed from <see cref="Entries"/>; carries the removed entries.
        /// </summary>
        public event EventHandler<EventArgs<List<T>>> EntriesRemoved;

        /// <summary>
        /// Raised when the number of entries changed; carries the new number.
        /// </summary>
        public event EventHandler<EventArgs<int>> EntriesCountChanged;

        /// <summary>
        /// Raised when the details (texts) of a batch are loaded; carries the batch.
        /// </summary>
        public event EventHandler<EventArgs<List<T>>> LoadingDetailsCompleted;

        #endregion

        #region properties

        /// <summary>
        /// The loaded entries, newest first.
        /// </summary>
        public List<T> Entries
        {
            get { return m_Entries; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Starts watching the log for new records.
        /// </summary>
        public void StartWatcher()
        {
            if (m_Watcher == null)
            {
                m_Watcher = new EventLogWatcher(new EventLogQuery(m_LogName, PathType.LogName));
                m_Watcher.EventRecordWritten += OnEventRecordWritten;
            }

            m_Watcher.Enabled = true;
        }

        /// <summary>
        /// Stops watching the log.
        /// </summary>
        public void StopWatcher()
        {
            if (m_Watcher != null)
                m_Watcher.Enabled = false;
        }

        /// <summary>
        /// Drops the loaded entries, so the next read starts again with the newest record.
        /// </summary>
        public void ResetEventLogReader()
        {
            if (m_Reader != null)
            {
                m_Reader.Dispose();
                m_Reader = null;
            }

            if (m_Entries.Count > 0)
            {
                List<T> lRemoved = new List<T>(m_Entries);

                m_Entries.Clear();
                Raise(EntriesRemoved, lRemoved);
                Raise(EntriesCountChanged, 0);
            }
        }

        /// <summary>
        /// Reads the next records after those loaded and adds them to <see cref="Entries"/>.
        /// </summary>
        /// <param name="pCount">How many records to read; a negative number reads all that remain.</param>
        public void ReadNextEventLogEntries(int pCount)
        {
            List<T> lAdded = new List<T>();

            if (m_Reader == null)
                m_Reader = new EventLogReader(m_Query);

            while (pCount < 0 || lAdded.Count < pCount)
            {
                using (EventRecord lRecord = m_Reader.ReadEvent())
                {
                    if (lRecord == null)
                        break;

                    lAdded.Add(CreateEntry(lRecord));
                }
            }

            m_Entries.AddRange(lAdded);
            Raise(EntriesAdded, lAdded);
            Raise(EntriesCountChanged, m_Entries.Count);
            Raise(LoadingDetailsCompleted, lAdded);
        }

        /// <summary>
        /// Clears the log itself and drops the loaded entries.
        /// </summary>
        public void ClearLog()
        {
            EventLogSession.GlobalSession.ClearLog(m_LogName);

            ResetEventLogReader();
        }

        /// <summary>
        /// Stops the watcher and releases the reader.
        /// </summary>
        public void Dispose()
        {
            if (m_Disposed)
                return;

            m_Disposed = true;

            if (m_Watcher != null)
            {
                m_Watcher.Enabled = false;
                m_Watcher.EventRecordWritten -= OnEventRecordWritten;
                m_Watcher.Dispose();
                m_Watcher = null;
            }

            if (m_Reader != null)
            {
                m_Reader.Dispose();
                m_Reader = null;
            }
        }

        /// <summary>
        /// Creates an entry from a record.
        /// </summary>
        private static T CreateEntry(EventRecord pRecord)
        {
            T lEntry = new T();

            lEntry.Fill(pRecord);

            return lEntry;
        }

        /// <summary>
        /// Adds a newly written record in front of the entries, on the handler's context.
        /// </summary>
        private void OnEventRecordWritten(object pSender, EventRecordWrittenEventArgs pArgs)
        {
            if (pArgs.EventRecord == null)
                return;

            T lEntry;
            using (EventRecord lRecord = pArgs.EventRecord)
            {
                lEntry = CreateEntry(lRecord);
            }

            Post(() =>
                 {
                     if (m_Disposed)
                         return;

                     List<T> lAdded = new List<T> { lEntry };

                     m_Entries.Insert(0, lEntry);
                     EventHandler<EventArgs<List<T>>> lAddedHandler = EntriesAdded;
                     if (lAddedHandler != null)
                         lAddedHandler(this, new EventArgs<List<T>>(lAdded));
                     EventHandler<EventArgs<int>> lCountHandler = EntriesCountChanged;
                     if (lCountHandler != null)
                         lCountHandler(this, new EventArgs<int>(m_Entries.Count));
                 });
        }

        /// <summary>
        /// Raises an event directly (the caller is on the handler's thread).
        /// </summary>
        private void Raise<TArgs>(EventHandler<EventArgs<TArgs>> pHandler, TArgs pValue)
        {
            if (pHandler != null)
                pHandler(this, new EventArgs<TArgs>(pValue));
        }

        /// <summary>
        /// Runs an action on the handler's context, or directly when there is none.
        /// </summary>
        private void Post(Action pAction)
        {
            if (m_Context != null)
                m_Context.Post(_ => pAction(), null);
            else
                pAction();
        }

        #endregion
    }
}
