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
            // InternationalPrefix must parse as an integer, or Int32.Parse throws. A found country
            // only tags LookedUpBy, and the method still returns false.
            if (m_TapiManager.LocationInformation.GetCountryByCode(Int32.Parse(pCall.CallInfo.InternationalPrefix)) != null)
            {
                pCall.ContactModel.LookedUpBy = this.ToString();
            }
            return false;
        }
    }
}
