/*
 * Tracks which of four main screens (journal, contacts, switchboard, statistics) is shown, and
 * which journal and contact columns are visible, raising property-change notifications for data
 * binding. The four menu flags are read from and written to the application settings'
 * MainMenuSettings object. The column flags live only in fields with fixed defaults. The
 * constructor registers itself as the static Instance, makes sure the menu settings exist,
 * corrects a statistics selection that VersionManager does not allow, saves, and derives
 * CurrentView. Each ChangeTo method raises ViewChanging with the old view, sets CurrentView, and
 * rewrites the menu flags through SetVisibilities. It then raises ViewChanged with the new view.
 */
using System;
using System.Linq.Expressions;
using Jam.Observables;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.Core.Helper
{
    /// <summary>
    /// Setters report changes through the inherited OnPropertyChanged, passing a lambda that names
    /// the property instead of a string.
    /// </summary>
    public class VisibilityManager : ObservableObject
    {
        #region VisibilityManager Singleton
        /// <summary>
        /// Assigned by the constructor, so it stays null until an instance is built, and the most
        /// recently constructed instance replaces any earlier one.
        /// </summary>
        private static VisibilityManager m_Instance;

        /// <summary>
        /// The public setter lets outside code replace the shared instance as well.
        /// </summary>
        public static VisibilityManager Instance
        {
            get { return m_Instance; }
            set { m_Instance = value; }
        }
        #endregion

        #region ViewType
        /// <summary>
        /// Members are numbered 0 to 3. SetVisibilities throws for any other value stored in
        /// CurrentView.
        /// </summary>
        public enum ViewType
        {
            JOURNAL = 0,
            CONTACTS,
            SWITCHBOARD,
            STATISTICS
        }

        /// <summary>
        /// Static, so every instance shares it. If the constructor finds none of the four menu
        /// flags true, it keeps its previous value, which is JOURNAL on first use.
        /// </summary>
        public static ViewType CurrentView = ViewType.JOURNAL;
        #endregion

        #region Members
        /// <summary>
        /// Kept only in memory. Its setter has no equality check, so every assignment raises a
        /// notification.
        /// </summary>
        private bool m_LoadingDecoratorVisible;

        /// <summary>
        /// Journal column defaults. They are not read from settings, so each new instance starts
        /// from these values again.
        /// </summary>
        private bool m_CallType = true;
        private bool m_CallStatus = false;
        private bool m_CallLineName = false;
        private bool m_CallingLine = true;
        private bool m_CallStartTime = false;
        private bool m_TimeOfCall = true;
        private bool m_CallEndTime = false;
        private bool m_CallDuration = false;
        private bool m_CalledNumber = true;

        /// <summary>
        /// Contact column defaults, treated the same way as the journal column flags above.
        /// </summary>
        private bool m_Id = false;
        private bool m_CompanyName = true;
        private bool m_FirstName = true;
        private bool m_LastName = true;
        private bool m_Picture = true;
        private bool m_PrimaryAddress = false;
        private bool m_PrimaryEmailAddress = false;
        private bool m_PrimaryPhoneNumber = false;
        #endregion

        #region ViewChanging
        /// <summary>
        /// Backing delegate for the custom event. The ChangeTo methods invoke it directly instead
        /// of going through the event.
        /// </summary>
        private Action<ViewType> m_ViewChanging;
        public event Action<ViewType> ViewChanging
        {
            add
            {
                // Lock-free subscribe. CompareExchange stores the combined list only if the field
                // still holds the list this pass started from. If another thread changed it in
                // between, the returned value differs from original and the loop retries with that
                // newer list.
                Action<ViewType> handler = m_ViewChanging;
                Action<ViewType> newHandler;
                Action<ViewType> original;
                do
                {
                    original = handler;
                    newHandler = (Action<ViewType>)Delegate.Combine(original, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_ViewChanging, newHandler, original);
                }
                while (handler != original);
            }
            remove
            {
                // Same retry loop as add, but for removal. Removing a handler that is not
                // subscribed leaves the list unchanged, and removing the last one sets the field
                // to null.
                Action<ViewType> handler = m_ViewChanging;
                Action<ViewType> newHandler;
                Action<ViewType> original;
                do
                {
                    original = handler;
                    newHandler = (Action<ViewType>)Delegate.Remove(original, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_ViewChanging, newHandler, original);
                }
                while (handler != original);
            }
        }
        #endregion

        #region ViewChanged
        /// <summary>
        /// Backing delegate for ViewChanged, guarded by the same compare-and-swap subscription
        /// pattern as ViewChanging.
        /// </summary>
        private Action<ViewType> m_ViewChanged;
        public event Action<ViewType> ViewChanged
        {
            add
            {
                Action<ViewType> handler = m_ViewChanged;
                Action<ViewType> newHandler;
                Action<ViewType> original;
                do
                {
                    original = handler;
                    newHandler = (Action<ViewType>)Delegate.Combine(original, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_ViewChanged, newHandler, original);
                }
                while (handler != original);
            }
            remove
            {
                Action<ViewType> handler = m_ViewChanged;
                Action<ViewType> newHandler;
                Action<ViewType> original;
                do
                {
                    original = handler;
                    newHandler = (Action<ViewType>)Delegate.Remove(original, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_ViewChanged, newHandler, original);
                }
                while (handler != original);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads straight from Settings.Default.MainMenuSettings, so accessing it while that object
        /// is null throws. The constructor creates the object when it is missing. The setter has no
        /// equality check: each assignment notifies even when the value is unchanged.
        /// </summary>
        public bool Journal
        {
            get { return Properties.Settings.Default.MainMenuSettings.Journal; }
            set
            {
                Properties.Settings.Default.MainMenuSettings.Journal = value;
                OnPropertyChanged(() => Journal);
            }
        }
        /// <summary>
        /// Same settings-backed pattern as Journal, for the contacts screen flag.
        /// </summary>
        public bool Contacts
        {
            get { return Properties.Settings.Default.MainMenuSettings.Contacts; }
            set
            {
                Properties.Settings.Default.MainMenuSettings.Contacts = value;
                OnPropertyChanged(() => Contacts);
            }
        }
        /// <summary>
        /// Settings-backed flag for the switchboard screen. It maps to ViewType.SWITCHBOARD.
        /// </summary>
        public bool CallSwitchboard
        {
            get { return Properties.Settings.Default.MainMenuSettings.CallSwitchboard; }
            set
            {
                Properties.Settings.Default.MainMenuSettings.CallSwitchboard = value;
                OnPropertyChanged(() => CallSwitchboard);
            }
        }
        /// <summary>
        /// Settings-backed flag for the statistics screen. The constructor clears it when
        /// VersionManager.IsStatisticsAvailable is false.
        /// </summary>
        public bool Statistics
        {
            get { return Properties.Settings.Default.MainMenuSettings.Statistics; }
            set
            {
                Properties.Settings.Default.MainMenuSettings.Statistics = value;
                OnPropertyChanged(() => Statistics);
            }
        }
        /// <summary>
        /// Visibility of a loading overlay. Nothing else in this class reads or sets it.
        /// </summary>
        public bool LoadingDecoratorVisible
        {
            get { return m_LoadingDecoratorVisible; }
            set
            {
                m_LoadingDecoratorVisible = value;
                OnPropertyChanged(() => LoadingDecoratorVisible);
            }
        }
        /// <summary>
        /// Unlike the menu flags, the column flags return early when the value is unchanged, so a
        /// repeated assignment raises no notification.
        /// </summary>
        public bool CallType
        {
            get { return m_CallType; }
            set
            {
                if (m_CallType == value) return;

                m_CallType = value;
                OnPropertyChanged(() => CallType);
            }
        }
        public bool CallStatus
        {
            get { return m_CallStatus; }
            set
            {
                if (m_CallStatus == value) return;

                m_CallStatus = value;
                OnPropertyChanged(() => CallStatus);
            }
        }
        public bool CallLineName
        {
            get { return m_CallLineName; }
            set
            {
                if (m_CallLineName == value) return;

                m_CallLineName = value;
                OnPropertyChanged(() => CallLineName);
            }
        }
        public bool CallingLine
        {
            get { return m_CallingLine; }
            set
            {
                if (m_CallingLine == value) return;

                m_CallingLine = value;
                OnPropertyChanged(() => CallingLine);
            }
        }
        public bool CallStartTime
        {
            get { return m_CallStartTime; }
            set
            {
                if (m_CallStartTime == value) return;

                m_CallStartTime = value;
                OnPropertyChanged(() => CallStartTime);
            }
        }
        public bool TimeOfCall
        {
            get { return m_TimeOfCall; }
            set
            {
                if (m_TimeOfCall == value) return;

                m_TimeOfCall = value;
                OnPropertyChanged(() => TimeOfCall);
            }
        }
        public bool CallEndTime
        {
            get { return m_CallEndTime; }
            set
            {
                if (m_CallEndTime == value) return;

                m_CallEndTime = value;
                OnPropertyChanged(() => CallEndTime);
            }
        }
        public bool CallDuration
        {
            get { return m_CallDuration; }
            set
            {
                if (m_CallDuration == value) return;

                m_CallDuration = value;
                OnPropertyChanged(() => CallDuration);
            }
        }
        public bool CalledNumber
        {
            get { return m_CalledNumber; }
            set
            {
                if (m_CalledNumber == value) return;

                m_CalledNumber = value;
                OnPropertyChanged(() => CalledNumber);
            }
        }

        /// <summary>
        /// Contact column flags use the same change-only notification as the journal column flags.
        /// </summary>
        public bool Id
        {
            get { return m_Id; }
            set
            {
                if (m_Id == value) return;

                m_Id = value;
                OnPropertyChanged(() => Id);
            }
        }
        public bool CompanyName
        {
            get { return m_CompanyName; }
            set
            {
                if (m_CompanyName == value) return;

                m_CompanyName = value;
                OnPropertyChanged(() => CompanyName);
            }
        }
        public bool FirstName
        {
            get { return m_FirstName; }
            set
            {
                if (m_FirstName == value) return;

                m_FirstName = value;
                OnPropertyChanged(() => FirstName);
            }
        }
        public bool LastName
        {
            get { return m_LastName; }
            set
            {
                if (m_LastName == value) return;

                m_LastName = value;
                OnPropertyChanged(() => LastName);
            }
        }
        public bool Picture
        {
            get { return m_Picture; }
            set
            {
                if (m_Picture == value) return;

                m_Picture = value;
                OnPropertyChanged(() => Picture);
            }
        }
        public bool PrimaryAddress
        {
            get { return m_PrimaryAddress; }
            set
            {
                if (m_PrimaryAddress == value) return;

                m_PrimaryAddress = value;
                OnPropertyChanged(() => PrimaryAddress);
            }
        }
        public bool PrimaryEmailAddress
        {
            get { return m_PrimaryEmailAddress; }
            set
            {
                if (m_PrimaryEmailAddress == value) return;

                m_PrimaryEmailAddress = value;
                OnPropertyChanged(() => PrimaryEmailAddress);
            }
        }
        public bool PrimaryPhoneNumber
        {
            get { return m_PrimaryPhoneNumber; }
            set
            {
                if (m_PrimaryPhoneNumber == value) return;

                m_PrimaryPhoneNumber = value;
                OnPropertyChanged(() => PrimaryPhoneNumber);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Must run before any menu flag is read, because it is what guarantees MainMenuSettings is
        /// not null.
        /// </summary>
        public VisibilityManager()
        {
            Instance = this;

            // With no stored menu settings, a new object is created with only the journal flag
            // set.
            if (Properties.Settings.Default.MainMenuSettings == null)
            {
                Properties.Settings.Default.MainMenuSettings = new MainMenuSettings { Journal = true };
            }
            // The statistics may have been the last screen of an edition that offers them; an
            // edition without them starts with the journal.
            if (Statistics && !VersionManager.IsStatisticsAvailable)
            {
                // Both assignments go through the property setters, so each raises a change
                // notification while the flags are being corrected.
                Statistics = false;
                Journal = true;
            }
            // Saves the settings, including a newly created MainMenuSettings object or a corrected
            // statistics selection, before the view is chosen.
            Properties.Settings.Default.Save();

            // The first true flag in the order journal, contacts, switchboard, statistics wins.
            // For example, with Contacts and Statistics both true, CurrentView becomes CONTACTS.
            // If every flag is false, CurrentView is left as it was.
            if (Journal)
            {
                CurrentView = ViewType.JOURNAL;
            }
            else if (Contacts)
            {
                CurrentView = ViewType.CONTACTS;
            }
            else if (CallSwitchboard)
            {
                CurrentView = ViewType.SWITCHBOARD;
            }
            else if (Statistics)
            {
                CurrentView = ViewType.STATISTICS;
            }
        }
        #endregion

        #region View
        /// <summary>
        /// Switching from CONTACTS calls ViewChanging(CONTACTS) and then ViewChanged(JOURNAL). If
        /// the journal is already shown, both events are still raised and the flags are still
        /// rewritten.
        /// </summary>
        public void ChangeToJournal()
        {
            // ViewChanging event
            if (m_ViewChanging!=null)
            {
                // Handlers run before CurrentView changes, so they still see the outgoing view
                // both in the argument and in the static field.
                m_ViewChanging(CurrentView);
            }
            CurrentView = ViewType.JOURNAL;
            // SetVisibilities runs before ViewChanged, so ViewChanged handlers see the menu flags
            // already matching the new view.
            SetVisibilities();
            // ViewChanged event
            if (m_ViewChanged!=null)
            {
                m_ViewChanged(CurrentView);
            }
        }
        /// <summary>
        /// Same sequence as ChangeToJournal with CONTACTS as the target. ViewChanging receives
        /// whichever view was current before.
        /// </summary>
        public void ChangeToContacts()
        {
            // ViewChanging event
            if (m_ViewChanging!= null)
            {
                m_ViewChanging(CurrentView);
            }
            CurrentView = ViewType.CONTACTS;
            SetVisibilities();
            // ViewChanged event
            if (m_ViewChanged != null)
            {
                m_ViewChanged(CurrentView);
            }
        }
        /// <summary>
        /// Same sequence with SWITCHBOARD as the target, which sets the CallSwitchboard flag.
        /// </summary>
        public void ChangeToSwitchboard()
        {
            // ViewChanging event
            if (m_ViewChanging != null)
            {
                m_ViewChanging(CurrentView);
            }
            CurrentView = ViewType.SWITCHBOARD;
            SetVisibilities();
            // ViewChanged event
            if (m_ViewChanged != null)
            {
                m_ViewChanged(CurrentView);
            }
        }
        /// <summary>
        /// Same sequence with STATISTICS as the target. Unlike the constructor, this method does
        /// not check VersionManager.IsStatisticsAvailable.
        /// </summary>
        public void ChangeToStatistics()
        {
            // ViewChanging event
            if (m_ViewChanging != null)
            {
                m_ViewChanging(CurrentView);
            }
            CurrentView = ViewType.STATISTICS;
            SetVisibilities();
            // ViewChanged event
            if (m_ViewChanged != null)
            {
                m_ViewChanged(CurrentView);
            }
        }
        #endregion

        /// <summary>
        /// Clears all four menu flags, then sets exactly the one that matches CurrentView. Bound
        /// controls therefore receive four notifications with every flag false before the fifth
        /// turns one on.
        /// </summary>
        private void SetVisibilities()
        {
            Journal = false;
            Contacts = false;
            CallSwitchboard = false;
            Statistics = false;

            switch (CurrentView)
            {
                case ViewType.JOURNAL:
                    Journal = true;
                    break;
                case ViewType.CONTACTS:
                    Contacts = true;
                    break;
                case ViewType.SWITCHBOARD:
                    CallSwitchboard = true;
                    break;
                case ViewType.STATISTICS:
                    Statistics = true;
                    break;
                default:
                    // Reached only when CurrentView holds a number outside 0 to 3. All four flags
                    // have already been cleared when it throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
