/*
 * Copies the caller or called name that TAPI reports for a monitored call onto the call's contact,
 * split into last and first name. It finds the line through MonitorControl.TapiManagerInstance by
 * the call's permanent line id, then looks up the TAPI call with the same Id. Every path returns
 * false, so any names written stay on the contact while the result reports no match.
 */
using System;
using System.Linq;
using System.Web;

using SmartCallMonitorApplication.Models;

using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using JulMar.Atapi;

namespace CallMonitorControl.CallPluginLookup
{
    public class LookupInternalTapi : SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.CallPluginLookup
    {
        public override bool ReverseLookup(Call pCall)
        {
            // call not monitored by tapi - no information from tapi available
            if (pCall.CallInfo.MonitoredBy != "TAPI")
                return false;

            if (MonitorControl.TapiManagerInstance == null)
                return false;                      

            TapiLine tapiLine = MonitorControl.TapiManagerInstance.GetLineByPermanentId(pCall.CallInfo.CallingLinePermanentId);
            if (tapiLine == null)
                return false;
            
            // Searches the line's current calls for the one whose Id equals the call's Id; null
            // means the call is no longer on the line.
            TapiCall tapiCall = tapiLine.GetCalls().ToList().Find(c => (c.Id == pCall.CallInfo.Id));
            
            if (tapiCall == null)
                return false;
            else
            {
                try
                {
                    string strCallerName = string.Empty;

                    #region parse first lastname from Name
                    // Call is incoming - we want to store the *caller*                       
                    if (pCall.CallInfo.IsIncomingCall)
                    {
                        strCallerName = tapiCall.CallerName;
                    }
                    // Call is outgoing - we want to store the *called* 
                    else if (pCall.CallInfo.IsOutgoingCall)
                    {
                        strCallerName = tapiCall.CalledName;
                    }


                    // A call that is neither incoming nor outgoing leaves the name empty, and
                    // nothing is written.
                    if (!String.IsNullOrEmpty(strCallerName))
                    {
                        // Check if lastname, firstname
                        if (strCallerName.Contains(","))
                        {
                            // "Doe, John" gives last name "Doe" and first name "John"; only the
                            // first two comma parts are used, and only leading spaces are trimmed.
                            string[] arrPName = strCallerName.Split(',');
                            pCall.ContactModel.LastName = arrPName[0].TrimStart();
                            pCall.ContactModel.FirstName = arrPName[1].TrimStart();
                        }
                        else
                            // no lastname, firstname ==> set as lastname
                            pCall.ContactModel.LastName = strCallerName.TrimStart();
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Errors while reading names are logged and otherwise ignored; names already
                    // set stay on the contact.
                    DebugHelper.WriteLine(ex);
                }
            }

            return false;
        }                
    }
}
