/*
 * Keeps a switchboard list of line adapters in step with the data repository. The constructor
 * fills the list from the repository's current lines and then subscribes to its line and call
 * events. Line events add, remove or refresh adapters. Call events add, drop or update call
 * adapters under the line whose PermanentId matches the call's calling line. It also selects the
 * line chosen for outgoing calls and exposes a command that sets whether detail rows are expanded.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Jam.UI.Commands;

using SmartCallMonitorApplication.Core.CollectionListView;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    public class LineListViewModel : BaseListViewModel<Adapter.LineAdapter, Line>
    {
        #region Fields

        private bool m_ExpandDetailRows;
        private bool m_IsCollapseDetailsEnabled;
        private bool m_IsExpandDetailsEnabled;

        private ICommand m_SetExpandDetailRowsCommand;

        #endregion
        #region Properties

        public bool ExpandDetailRows {
            get { return m_ExpandDetailRows; }
            // When the new value equals the current one, the setter first assigns the opposite
            // through itself so that a change is raised, then stores the value and raises again.
            // For example, setting true while already true notifies false and then true, so bound
            // views react even to a repeated choice.
            set {
                if (m_ExpandDetailRows==value)
                {
                    ExpandDetailRows = !ExpandDetailRows;
                }

                m_ExpandDetailRows = value;
                OnPropertyChanged(() => ExpandDetailRows);
            }
        }

        public bool IsCollapseDetailsEnabled
        {
            get { return m_IsCollapseDetailsEnabled; }
            set
            {
                m_IsCollapseDetailsEnabled = value;
                OnPropertyChanged(() => IsCollapseDetailsEnabled);
            }
        }

        public bool IsExpandDetailsEnabled
        {
            get { return m_IsExpandDetailsEnabled; }
            set
            {
                m_IsExpandDetailsEnabled = value;
                OnPropertyChanged(() => IsExpandDetailsEnabled);
            }
        }

        #endregion
        public LineListViewModel(DataRepository pDataRepository)
            : base(pDataRepository)
        {
            // Existing lines are wrapped before subscribing; lines added later reach the list
            // through OnLineAdded.
            foreach (Line line in DataRepository.Lines)
            {
                Items.Add(new Adapter.LineAdapter(line));
            }
            pDataRepository.LineAdded += OnLineAdded;

            pDataRepository.LineRemoved += OnLineRemoved;
            pDataRepository.LineChanged += OnLineChanged;
            pDataRepository.CallStarted += OnCallStarted;
            pDataRepository.CallFinished += OnCallFinished;
            pDataRepository.CallInformationUpdated += OnCallInformationUpdated;
        }
        public void OnStandardOutgoingLineSet(object pSender, PropertyChangedEventArgs pArgs)
        {
            // Reacts only to the named property. If the outgoing line is null, the selection stays
            // as it was. If no adapter has the line's PermanentId, Find yields null and the
            // selection is cleared.
            if (pArgs.PropertyName.Equals("TapiLineForOutgoingCalls"))
            {
                if (CallMonitorManager.Instance.TapiLineForOutgoingCalls != null)
                {
                    SelectedListItem = Items.ToList().Find(line => line.PermanentId == CallMonitorManager.Instance.TapiLineForOutgoingCalls.PermanentId);
                }
            }
        }

        private void OnLineAdded(LineAddedEventArgs pArgs)
        {
            Items.Add(new Adapter.LineAdapter(pArgs.NewLine));
        }

        private void OnLineChanged(LineChangedEventArgs pArgs)
        {
            // Items.ToList copies the collection so that List.Find can look up the adapter by
            // permanent id; a line with no adapter is ignored.
            Adapter.LineAdapter changedAdapter = Items.ToList().Find(adapter => adapter.PermanentId == pArgs.Line.CallingLinePermanentId);
            if (changedAdapter == null)
            {
                return;
            }
            // The adapter reads Status and DetailedInfo from its model, so raising the
            // notifications is all that is needed; Dispatcher.Invoke runs them synchronously on
            // the application's UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                changedAdapter.OnPropertyChanged("Status");
                changedAdapter.OnPropertyChanged("DetailedInfo");
            })); 
        }

        private void OnLineRemoved(Line pLine)
        {
            Adapter.LineAdapter adapter = Items.ToList().Find(x => x.PermanentId == pLine.CallingLinePermanentId);
            if (adapter == null)
            {
                return;
            }
            Items.Remove(adapter);

        }

        private void OnCallStarted(object pSender, CallAddedEventArgs pArgs)
        {
            Adapter.LineAdapter adapter = Items.ToList().Find(x => x.PermanentId == pArgs.NewCall.CallInfo.CallingLinePermanentId);
            if (adapter == null)
            {
                return;
            }
            adapter.CurrentCallAdapters.Add(new Adapter.CallAdapter(pArgs.NewCall));
            // The plain list raises no change, so the adapter gets a copy through its setter and the
            // line's detail row shows the new call.
            adapter.CurrentCallAdapters = new List<Adapter.CallAdapter>(adapter.CurrentCallAdapters);
        }

        private void OnCallFinished(object pSender, CallRemovedEventArgs pArgs)
        {
            Adapter.LineAdapter adapter = Items.ToList().Find(x => x.PermanentId == pArgs.Call.CallInfo.CallingLinePermanentId);
            if (adapter == null)
            {
                return;
            }
            // Calls are matched by called number, so if one line has two calls to the same number,
            // the first in the list is removed.
            Adapter.CallAdapter callAdapter = adapter.CurrentCallAdapters.Find(x => pArgs.Call.CallInfo.CalledNumber.Equals(x.CalledNumber));
            if (callAdapter == null)
            {
                return;
            }
            adapter.CurrentCallAdapters.Remove(callAdapter);
            // As in OnCallStarted, the copy goes through the setter so that the change is raised.
            adapter.CurrentCallAdapters = new List<Adapter.CallAdapter>(adapter.CurrentCallAdapters);
        }

        private void OnCallInformationUpdated(object pSender, CallChangedEventArgs pArgs)
        {
            Adapter.LineAdapter adapter = Items.ToList().Find(x => x.PermanentId == pArgs.ChangedCall.CallInfo.CallingLinePermanentId);
            if (adapter == null)
            {
                return;
            }
            Adapter.CallAdapter callAdapter = adapter.CurrentCallAdapters.Find(x => pArgs.ChangedCall.CallInfo.CalledNumber.Equals(x.CalledNumber));
            if (callAdapter == null)
            {
                return;
            }
            // The contact adapter is replaced with one built from the call's current contact
            // model, then ContactName is raised on the UI thread so the row shows the new name.
            callAdapter.ContactAdapter = new Adapter.ContactAdapter(pArgs.ChangedCall.ContactModel);
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                callAdapter.OnPropertyChanged("ContactName");
            })); 
        }

        #region Commands

        public ICommand SetExpandDetailRowsCommand
        {
            get
            {
                // Created once on first access and reused afterwards; the command parameter is
                // taken as a bool and written to ExpandDetailRows.
                if (m_SetExpandDetailRowsCommand == null)
                {
                    m_SetExpandDetailRowsCommand = new DelegateCommand<bool>(pValue =>
                        {
                            ExpandDetailRows = pValue;
                        });
                }

                return m_SetExpandDetailRowsCommand;
            }
        }

        #endregion
    }
}
