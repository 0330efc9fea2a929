namespace SmartCallMonitorApplication.GUI.LogWindow
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Jam.Observables;
    using Jam.UI.Commands;
    using SmartCallMonitorApplication.CallMonitorControl.Helper;

    /// <summary>
    /// Collects the program's debug messages (<see cref="DebugHelper.DebugWrite"/>) for the log
    /// window <see cref="LogView"/>, and tells whether a log window is open, so that only one opens
    /// at a time. It is the application resource "LogViewModel".
    /// </summary>
    public class LogViewModel : ObservableObject
    {
        #region Fields

        private readonly Dispatcher m_Dispatcher;
        private readonly ObservableCollection<string> m_Messages = new ObservableCollection<string>();
        private bool m_IsLogViewVisible;
        private ICommand m_LogViewLoadedCommand;
        private ICommand m_LogViewClosedCommand;
        private ICommand m_ClearCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LogViewModel"/> class and starts collecting
        /// the debug messages.
        /// </summary>
        public LogViewModel()
        {
            // Messages arrive on any thread; the list is bound to the log window, so they are added
            // on the thread that created this resource.
            m_Dispatcher = Dispatcher.CurrentDispatcher;
            DebugHelper.DebugWrite += OnDebugWrite;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collected messages, oldest first.
        /// </summary>
        public ObservableCollection<string> Messages
        {
            get { return m_Messages; }
        }

        /// <summary>
        /// Gets a value indicating whether a log window is open.
        /// </summary>
        public bool IsLogViewVisible
        {
            get { return m_IsLogViewVisible; }
            private set
            {
                m_IsLogViewVisible = value;
                OnPropertyChanged(() => IsLogViewVisible);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command run when a log window has loaded.
        /// </summary>
        public ICommand LogViewLoadedCommand
        {
            get { return m_LogViewLoadedCommand ?? (m_LogViewLoadedCommand = new DelegateCommand(() => IsLogViewVisible = true)); }
        }

        /// <summary>
        /// Gets the command run when a log window has closed.
        /// </summary>
        public ICommand LogViewClosedCommand
        {
            get { return m_LogViewClosedCommand ?? (m_LogViewClosedCommand = new DelegateCommand(() => IsLogViewVisible = false)); }
        }

        /// <summary>
        /// Gets the command that empties the message list.
        /// </summary>
        public ICommand ClearCommand
        {
            get { return m_ClearCommand ?? (m_ClearCommand = new DelegateCommand(() => m_Messages.Clear())); }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Adds one debug message, with its time, level and error mark, to the list.
        /// </summary>
        /// <param name="pSender">The sender (none for the static helper).</param>
        /// <param name="pArgs">The message.</param>
        private void OnDebugWrite(object pSender, DebugHelperWriteEventArgs pArgs)
        {
            string line = string.Format(CultureInfo.CurrentCulture, "{0:HH:mm:ss} [{1}]{2} {3}", DateTime.Now, pArgs.LogLevel, pArgs.Error ? " !" : string.Empty, pArgs.Message);
            m_Dispatcher.BeginInvoke(new Action(() => m_Messages.Add(line)));
        }

        #endregion
    }
}
