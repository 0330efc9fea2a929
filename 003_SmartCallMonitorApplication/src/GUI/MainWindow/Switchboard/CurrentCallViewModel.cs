/*
 * Keeps the switchboard's list of calls in progress in step with the data repository. A started
 * call is wrapped in a CallAdapter and appended to Items, and a finished call's adapter is found
 * and removed. When a contact is added, adapters whose called number belongs to that contact are
 * requeried and refreshed. OnCallInformationUpdated replaces the contact model on one adapter.
 */
using System.Collections.Generic;
using System.Linq;
using SmartCallMonitorApplication.Core.CollectionListView;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;

namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    public class CurrentCallViewModel : BaseListViewModel<CallAdapter, Call>
    {
        #region Constructor

        public CurrentCallViewModel(DataRepository pRepo)
            : base(pRepo)
        {
            pRepo.CallStarted += OnCallStarted;
            pRepo.CallFinished += OnCallFinished;
            pRepo.ContactAdded += OnContactAdded;
        }

        #endregion

        #region Event Handler

        private void OnCallStarted(object pSender, CallAddedEventArgs pArgs)
        {            
            CallAdapter callAdapter = new CallAdapter(pArgs.NewCall);
            Items.Add(callAdapter);
        }

        private void OnCallFinished(object pSender, CallRemovedEventArgs pArgs)
        {
            // ToList copies Items so List.Find can be used. A call is matched on both its id and
            // the calling line's permanent id, so equal ids on different lines stay apart. Find
            // returns null when nothing matches.
            CallAdapter finishedAdapter = Items
                .ToList()
                .Find(adapter => adapter.CallId == pArgs.Call.CallInfo.Id
                    && adapter.LinePermanentId == pArgs.Call.CallInfo.CallingLinePermanentId);

            Items.Remove(finishedAdapter);
        }

        private void OnContactAdded(object pSender, ContactAddedEventArgs pArgs)
        {
            // Selects every adapter whose CalledNumber equals, by ==, any of the new contact's
            // phone numbers. For example, a contact with numbers A and B selects the adapters
            // calling A or B.
            List<CallAdapter> adapterList = Items.ToList().FindAll(
                adapter =>
                {
                    return pArgs.NewContact.ContactData.PhoneNumbers.Any(
                        number =>
                        {
                            return number.Number == adapter.CalledNumber;
                        });
                });

            foreach (CallAdapter adapter in adapterList)
            {
                // Each matching call is requeried through the manager singleton, then all of its
                // properties are announced as changed so bindings read them again.
                CallMonitorManager.Instance.RequeryCall(adapter, false);
                adapter.OnAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one is public and is not subscribed in the constructor.
        /// It uses the same id-plus-line match as OnCallFinished.
        /// </summary>
        public void OnCallInformationUpdated(object pSender, CallChangedEventArgs pArgs)
        {
            CallAdapter adapter = Items
                    .ToList()
                    .Find(currentAdapter => currentAdapter.CallId == pArgs.ChangedCall.CallInfo.Id
                        && currentAdapter.LinePermanentId == pArgs.ChangedCall.CallInfo.CallingLinePermanentId);

            // An update for a call that is not in the list is ignored.
            if (adapter == null)
            {
                return;
            }

            // The contact model is swapped before the notification, so listeners see the new
            // contact.
            adapter.ContactAdapter.Model = pArgs.ChangedCall.ContactModel;
            adapter.InvokeOnContactUpdate();
        }

        #endregion
    }
}
