using JulMar.Atapi;
using Jam.Utils.Data;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.CallMonitorSetting;
using SmartCallMonitorApplication.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CallMonitorControl.CallPluginLookup
{
    [Serializable]
    public class LookupCountryCode : SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.CallPluginLookup
    {
        private TapiManager m_TapiManager = new TapiManager("SmartCallMonitor");

        public LookupCountryCode()
        {
            // Each instance initializes its own TAPI manager when it is constructed.
            m_TapiManager.Initialize();
        }

        public override bool ReverseLookup(Call pCall)
        {
            // An InternationalPrefix that does not parse as an integer is skipped. A found country
            // only tags LookedUpBy, and the method still returns false.
            int countryCode;
            if (Int32.TryParse(pCall.CallInfo.InternationalPrefix, out countryCode) && m_TapiManager.LocationInformation.GetCountryByCode(countryCode) != null)
            {
                pCall.ContactModel.LookedUpBy = this.ToString();
            }
            return false;
        }
    }
}
