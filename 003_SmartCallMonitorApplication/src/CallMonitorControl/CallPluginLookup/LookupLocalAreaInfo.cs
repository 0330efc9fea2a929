/*
 * Performs no lookup: ReverseLookup returns false without reading or changing the call, so it
 * never supplies contact data.
 */
using System.Web;

using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using SmartCallMonitorApplication.CallMonitorControl.Helper;

namespace CallMonitorControl.CallPluginLookup
{
    public class LookupLocalAreaInfo : SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.CallPluginLookup
    {
        public override bool ReverseLookup(Call pCall)
        {
            return false;
        }

    }
}
