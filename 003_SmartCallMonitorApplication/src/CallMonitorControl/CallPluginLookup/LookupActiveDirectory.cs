/*
 * Lookup plugin whose ReverseLookup does nothing: it leaves the call untouched and always reports
 * false, so it never resolves a contact.
 */
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using System;

namespace CallMonitorControl.CallPluginLookup
{
    [Serializable]
    public class LookupActiveDirectory : SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.CallPluginLookup
    {
        public LookupActiveDirectory()
        {
        }

        #region ICallMonitorPlugInLookup Members

        public override bool ReverseLookup(SmartCallMonitorApplication.Models.Call pCall)
        {
            return false;
        }

        #endregion

    }
}
