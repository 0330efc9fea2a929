/*
 * Holds one telephone call's details, matched contact, notes and flags. StartDurationUpdate runs a
 * background thread that each second recomputes CallInfo.Duration from ConnectedStartTime and
 * raises DurationUpdated, until EndDurationUpdate sets the stop flag. Calls compare equal by
 * called number, calling line permanent ID and start time.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Xml.Serialization;
using JulMar.Atapi;
using SmartCallMonitorApplication.Core.ModelBase;

namespace SmartCallMonitorApplication.Models
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    /// <summary>
    /// This class defines the Call.
    /// It provides information about the call and its properties.
    /// </summary>
    [XmlType("Call")]
    public class Call : Model
    {
        #region Variables

        public Boolean Processed;
        public CallFlags Flags;
        private Contact m_ContactModel;

        /// <summary>
        /// Only the thread stored here keeps looping; replacing it makes an older thread exit.
        /// </summary>
        private Thread m_DurationUpdateThread = null;
        
        private volatile Boolean m_ThreadStopped = false;
        private Boolean m_UpdatingDuration = false;

        #endregion

        #region Properties

        public CallInfo CallInfo { get; set; }
        public ContactData.Country Country { get; set; }
        public string ContactId { get; set; }

        public Contact ContactModel
        {
            get { return m_ContactModel; }
            set { m_ContactModel = value; }
        }
        public string Notes { get; set; }

        #endregion

        #region Functions

        public void StartDurationUpdate()
        {
            // A second call before EndDurationUpdate returns here without restarting the clock.
            if (m_UpdatingDuration)
                return;

            m_UpdatingDuration = true;
            m_ThreadStopped = false;
            // Each start resets the clock, so a restarted call measures from this moment.
            this.CallInfo.ConnectedStartTime = DateTime.Now;

            m_DurationUpdateThread = new Thread(() =>
            {
                while (!m_ThreadStopped && m_DurationUpdateThread == Thread.CurrentThread)
                {
                    // The loop waits one second before each update, so the first DurationUpdated
                    // fires about a second after start.
                    Thread.Sleep(1000);
                    this.UpdateDuration();
                }
            });

            m_DurationUpdateThread.IsBackground = true;
            m_DurationUpdateThread.Start();
        }

        public void UpdateDuration()
        {
            // Duration is in 100-nanosecond ticks: three seconds after the start it is about
            // 30,000,000.
            this.CallInfo.Duration = DateTime.Now.Ticks - this.CallInfo.ConnectedStartTime.Ticks;
            // Handlers run on whichever thread calls this, which for the timer is the background
            // thread.
            if (DurationUpdated != null)
                DurationUpdated.Invoke();
        }

        public void EndDurationUpdate()
        {
            // The worker notices this flag only after its current sleep, so one more update can
            // still occur.
            m_ThreadStopped = true;
            m_UpdatingDuration = false;
        }

        public event Action DurationUpdated;

        #endregion

        #region Constructors
        public Call()
        {
            Flags = new CallFlags();
            m_ContactModel = new Contact();
            this.CallInfo = new CallInfo();
        }

        public Call(TapiCall call)
        {
            Flags = new CallFlags();
            m_ContactModel = new Contact();
            this.CallInfo = new CallInfo(call);
        }
        #endregion

        #region Validation
        public Boolean IsValid
        {
            get { return !HasErrors; }
        }

        #endregion

        
        public override Boolean Equals(object obj)
        {
            var call = obj as Call;

            if (call == null)
                return false;

            return (call.CallInfo.CalledNumber == this.CallInfo.CalledNumber) &&
                   (call.CallInfo.CallingLinePermanentId == this.CallInfo.CallingLinePermanentId) &&
                   call.CallInfo.StartTime.Ticks == this.CallInfo.StartTime.Ticks;
        }

        #region Overriden Class Functions  Overrides
        public override int GetHashCode()
        {
            // Hashing only the start time keeps equal calls, which share a start time, in the same
            // hash bucket.
            return this.CallInfo.StartTime.Ticks.GetHashCode();
        }

        public override string ToString()
        {
            return CallInfo + "\n" + ContactId;
        }

        #endregion
    }
}
