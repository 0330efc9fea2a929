/*
 * Adapts plain delegates to WPF's ICommand so bindings can call methods directly. Execute and
 * CanExecute forward to the stored delegates, and CanExecuteChanged is relayed to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own schedule rather than on
 * an explicit raise.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Jam.UI.Commands
{
    public class DelegateCommand : ICommand
    {
        #region Private Fields

        /// <summary>
        /// Null means the command is always enabled; see CanExecute.
        /// </summary>
        private readonly Predicate<object> m_CanExecute;
        private readonly Action<object> m_Execute;

        #endregion
        #region Constructor/Destructor

        public DelegateCommand(Action pExecute)
            : this(pExecute, (Func<bool>) null)
        {
        }

        public DelegateCommand(Action<object> pExecute)
            : this(pExecute, (Predicate<object>) null)
        {
        }

        public DelegateCommand(Action pExecute, Func<bool> pCanExecute)
        {
            if (pExecute == null)
            {
                throw new ArgumentNullException(nameof(pExecute));
            }

            // Wraps the parameterless action so the parameter passed by the binding is ignored.
            m_Execute = _ => pExecute();
            if (pCanExecute != null)
            {
                // Left null when no predicate is given, which CanExecute treats as always enabled.
                m_CanExecute = _ => pCanExecute();
            }
        }

        public DelegateCommand(Action<object> pExecute, Predicate<object> pCanExecute)
        {
            if (pExecute == null)
            {
                throw new ArgumentNullException(nameof(pExecute));
            }

            m_Execute = pExecute;
            m_CanExecute = pCanExecute;
        }
        #endregion
        #region ICommand implementation

        public event EventHandler CanExecuteChanged
        {
            // Handlers go straight onto the global requery event and are not kept here, so nothing
            // in this class raises the event for a single command.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object pParameter)
        {
            // Example: with no predicate this returns true for any parameter, null included.
            return m_CanExecute == null || m_CanExecute(pParameter);
        }

        public void Execute(object pParameter)
        {
            m_Execute(pParameter);
        }

        #endregion
    }
}
