using System;
using System.Diagnostics.Eventing.Reader;
using System.Xml.Serialization;

namespace Jam.Diagnostics.Logging.WindowsEventLog
{
    /// <summary>
    /// One record of a Windows event log. XML-serializable, so entries can be exported and imported.
    /// </summary>
    /// <typeparam name="TData">Type of the object the entry carries.</typeparam>
    public class EventLogEntryBase<TData>
        where TData : class, ILogObjectAdapterWindowsEventLog
    {
        /// <summary>
        /// Number of the record in its log.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// When the event was written.
        /// </summary>
        public DateTime TimeCreated { get; set; }

        /// <summary>
        /// Severity of the event.
        /// </summary>
        public StandardEventLevel Level { get; set; }

        /// <summary>
        /// The event source (provider) that wrote the event.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// The event id.
        /// </summary>
        public int EventId { get; set; }

        /// <summary>
        /// The event text.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The object the entry carries; not exported.
        /// </summary>
        [XmlIgnore]
        public TData Data { get; set; }

        /// <summary>
        /// Takes the values of an event record.
        /// </summary>
        /// <param name="pRecord">The record.</param>
        protected internal virtual void Fill(EventRecord pRecord)
        {
            RecordId = pRecord.RecordId ?? 0;
            TimeCreated = pRecord.TimeCreated ?? DateTime.MinValue;
            Level = pRecord.Level.HasValue ? (StandardEventLevel)pRecord.Level.Value : StandardEventLevel.Informational;
            Source = pRecord.ProviderName;
            EventId = pRecord.Id;

            try
            {
                Message = pRecord.FormatDescription();
            }
            catch (EventLogException)
            {
                Message = null;
            }
        }
    }
}
