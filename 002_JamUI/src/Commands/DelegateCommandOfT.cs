/*
 * Typed variant of the delegate command: the object parameter from the binding is cast to T before
 * it reaches the execute and can-execute delegates. Requery notification works the same way,
 * through CommandManager.RequerySuggested.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Jam.UI.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        #region Private Fields

        private readonly Predicate<T> m_CanExecute;
        private readonly Action<T> m_Execute;

        #endregion
        #region Constructor/Destructor

        public DelegateCommand(Action<T> pExecute, Predicate<T> pCanExecute = null)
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
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object pParameter)
        {
            // The cast throws InvalidCastException if the parameter is of another type, and a null
            // parameter fails to unbox when T is a non-nullable value type.
            return m_CanExecute == null || m_CanExecute((T)pParameter);
        }

        public void Execute(object pParameter)
        {
            m_Execute((T)pParameter);
        }

        #endregion
    }
}
