using JulMar.Atapi;
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

#endregion

namespace SmartCallMonitorApplication.CallMonitorControl
{
    /// <summary>
    /// The TapiCallListAdapter is enhanced listing class used for holding call data of TAPI calls.
    /// </summary>
    public class TapiCallListAdapter : List<TapiCallAdapter>
    {
        #region Constructors, Destructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TapiCallListAdapter()
        {
            // The context is static, so each new list replaces the context used by every list;
            // create lists on the user interface thread.
            InitialContext = SynchronizationContext.Current;

            // Without a captured context, a plain context runs Send on the calling thread, so no
            // marshalling takes place.
            if (InitialContext == null)
                InitialContext = new SynchronizationContext();
        }

        #endregion

        #region Methods

        #region Synchronous methods

        /// <summary>
        /// This method removes the given call from the call list.
        /// </summary>
        /// <param name="pItem">Tapi call object to be removed from list.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveCallSync(TapiCall pItem)
        {
            // Any exception during the search or removal is swallowed, so the caller sees no
            // difference between a removed call and one that was not found.
            try
            {
                // The loop stops after the first match, because removing an item while enumerating
                // would make the next step throw.
                foreach (TapiCallAdapter call in this)
                {
                    if (call.Call.Equals(pItem))
                    {
                        Remove(call);
                        break;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Removes the given call from the call list.
        /// </summary>
        /// <param name="pItem">Call to be removed.</param>
        public void RemoveCall(TapiCall pItem)
        {
            // Send blocks until the removal has run on the captured context, so the list is
            // changed before this method returns.
            InitialContext.Send(delegate(object stub)
            {
                this.RemoveCallSync(pItem);
            }, null);
        }

        /// <summary>Adds the given TAPI call object to the list, if it not exists, and
        /// updates the TAPI call object, if it exists.
        /// The method returns true, if the call existed and was updated, and false if it was added.</summary>
        /// <param name="pItem">TAPI call object.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool AddEraseCallSync(TapiCall pItem)
        {
            // Synchronized locks on this list instance, so it serialises with the other
            // synchronized methods, including RemoveCallSync.
            bool found = false;

            // look if call can be found
            foreach (TapiCallAdapter call in this)
            {
                // The loop does not stop at a match: every entry equal to the call, or with the
                // same Id, gets the new reference.
                if (call.Call.Equals(pItem))
                {
                    // update call reference
                    call.Call = pItem;
                    // Setting Call raises change notifications for Id, CallType, State, CalledId
                    // and CallerId, which refreshes the bound row.
                    found = true;
                }
                else if (call.Call.Id == pItem.Id)
                {
                    // update call reference
                    call.Call = pItem;
                    found = true;
                }
            }
            if (!found)
            {
                // A new entry is appended only when no entry matched by either equality or Id.
                Add(new TapiCallAdapter(pItem));
            }
            return found;
        }

        /// <summary>
        /// Adds the given call to the list (if it not exists) or updates the call (if it exists).
        /// It returns true, if the call existed and was updated, and false, if it was added.
        /// </summary>
        /// <param name="pItem">TAPI call object.</param>
        /// <returns>True, if updated, false, if added.</returns>
        public bool AddEraseCall(TapiCall pItem)
        {
            bool existed = false;
            // The result is written inside the delegate; it can be read safely afterwards because
            // Send waits for the delegate to finish.
            InitialContext.Send(delegate(object stub)
            {
                existed = this.AddEraseCallSync(pItem);
            }, null);
            return existed;
        }

        /// <summary>Checks if the given call object exists in the call list.</summary>
        /// <param name="pItem">TAPI call object.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CallExistsSync(TapiCall pItem)
        {
            bool found = false;
            foreach (TapiCallAdapter call in this)
            {
                // Only equality is checked here, not Id, so a call matched by Id in
                // AddEraseCallSync may still report as missing.
                if (call.Call.Equals(pItem))
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Checks if the given call exists in the call list.
        /// </summary>
        /// <param name="pItem">The call that is to be checked.</param>
        /// <returns>True, if the call exists, false otherwise.</returns>
        public bool CallExists(TapiCall pItem)
        {
            bool exists = false;
            InitialContext.Send(delegate(object stub)
            {
                exists = this.CallExistsSync(pItem);
            }, null);
            return exists;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The thread synchronization context.
        /// </summary>
        private static SynchronizationContext InitialContext { get; set; }

        #endregion

        #endregion
    }
}
