/*
 * Drives the dialog that forwards a current call to a line number. ShowRedirectCallDialogCommand
 * stores the call to act on and opens the dialog. Picking a line from the inherited list copies
 * its number into TargetNumber. RedirectCallCommand raises TransferCallEvent or RedirectCallEvent,
 * depending on the call, and closes the dialog. The subscribers do the actual work. Every setter
 * raises PropertyChanged even when the value does not change.
 */
using System;
using System.Windows.Input;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.CollectionListView;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using System.Linq.Expressions;

namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    public class RedirectCallDialogViewModel : BaseListViewModel<LineAdapter, Line>
    {
        private bool m_IsDialogVisible;
        private CallAdapter m_TargetCallAdapter;
        private string m_TargetNumber;

        /// <summary>
        /// Reset to false each time the dialog opens. Nothing in this class sets it to true.
        /// </summary>
        private bool m_IsConsultationTransferPossible;
        /// <summary>
        /// Read only on the transfer path. A redirect always sends false.
        /// </summary>
        private bool m_IsConsultationTransfer;

        public bool IsDialogVisible
        {
            get
            {
                return m_IsDialogVisible;
            }
            set
            {
                m_IsDialogVisible = value;
                this.OnPropertyChanged(() => IsDialogVisible);
            }
        }

        public CallAdapter TargetCallAdapter
        {
            get
            {
                return m_TargetCallAdapter;
            }
            set
            {
                m_TargetCallAdapter = value;
                this.OnPropertyChanged(() => TargetCallAdapter);
            }
        }

        public string TargetNumber
        {
            get
            {
                return m_TargetNumber;
            }
            set
            {
                m_TargetNumber = value;
                this.OnPropertyChanged(() => TargetNumber);
            }
        }

        public bool IsConsultationTransferPossible
        {
            get
            {
                return m_IsConsultationTransferPossible;
            }
            set
            {
                m_IsConsultationTransferPossible = value;
                OnPropertyChanged(()=> IsConsultationTransferPossible);
            }
        }

        public bool IsConsultationTransfer
        {
            get
            {
                return m_IsConsultationTransfer;
            }

            set
            {
                m_IsConsultationTransfer = value;
                OnPropertyChanged(() => IsConsultationTransfer);
            }
        }

        #region Constructor

        public RedirectCallDialogViewModel(DataRepository pRepo)
            : base(pRepo)
        {
            // Choosing a line overwrites any number already held in TargetNumber with that line's
            // number.
            SelectionChanged +=
                (lineAdapter) =>
                {
                    TargetNumber = lineAdapter.LineNumber;
                };
        }
        #endregion

        #region Event Registration

        /// <summary>
        /// Raised for calls that cannot be transferred.
        /// </summary>
        public event Action<RedirectCallEventArgs> RedirectCallEvent;

        /// <summary>
        /// Raised for calls whose adapter reports CanTransferCall.
        /// </summary>
        public event Action<RedirectCallEventArgs> TransferCallEvent;

        #endregion

        #region Commands

        private ICommand m_ShowRedirectCallDialogCommand;
        public ICommand ShowRedirectCallDialogCommand
        {
            get
            {
                // The command is built on first access and the same instance is returned after
                // that.
                return m_ShowRedirectCallDialogCommand ??
                (m_ShowRedirectCallDialogCommand = new DelegateCommand<CallAdapter>(
                    (adapter)=>
                    {
                        // The target call and the reset flag are set before visibility, so the
                        // dialog already has them when it appears.
                        TargetCallAdapter = adapter;
                        IsConsultationTransferPossible = false;
                        IsDialogVisible = true;
                    }, null));
            }
        }

        private ICommand m_CancelRedirectDialogCommand;
        public ICommand CancelRedirectDialogCommand
        {
            get
            {
                return m_CancelRedirectDialogCommand ??
                (m_CancelRedirectDialogCommand = new DelegateCommand(
                    () =>
                    {
                        IsDialogVisible = false;
                    }));
            }
        }

        private ICommand m_RedirectCallCommand;
        public ICommand RedirectCallCommand
        {
            get
            {
                return m_RedirectCallCommand ??
                (m_RedirectCallCommand = new DelegateCommand(
                    (p) =>
                    {
                        ExecuteRedirectCall();
                    }));
            }
        }
        #endregion

        private void ExecuteRedirectCall()
        {
            // CanTransferCall chooses the path. A transferable call is sent with the user's
            // consultation choice. Any other call is redirected with consultation forced to false.
            if(TargetCallAdapter.CanTransferCall)
            {
                // With no subscriber the event is not raised, but the dialog still closes.
                if(TransferCallEvent != null)
                {
                    TransferCallEvent(new RedirectCallEventArgs(TargetCallAdapter, TargetNumber, IsConsultationTransfer));
                }
            }
            else
            {
                if(RedirectCallEvent != null)
                {
                    RedirectCallEvent(new RedirectCallEventArgs(TargetCallAdapter, TargetNumber, false));
                }
            }

            // The dialog closes on both paths, whether or not an event was raised.
            IsDialogVisible = false;
        }
    }
}
