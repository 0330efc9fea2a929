/*
 * Checks the stop lookup, which can end the reverse-lookup chain before any other lookup runs.
 * CreateStopLookup copies a NoLookUpPlugInSettingModel onto a LookupStopLookup in the same steps
 * the settings manager uses. Each test then calls ReverseLookup, and a true result means the chain
 * stops for that call. The tests cover two independent rules, a minimum number length and a set of
 * call types. Each rule is switched on by its own flag, and a chosen length or direction has no
 * effect while that flag is off.
 */
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.TestData;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The stop-lookup rules: the first lookup of the chain ends it for short numbers and for the
    /// call directions chosen in the "No lookup" settings.
    /// </summary>
    public class StopLookupTests
    {
        #region Helpers

        /// <summary>
        /// The stop lookup as MonitorControl creates it, with the settings applied as
        /// SettingsManager.UpdateNoLookupSettings applies them.
        /// </summary>
        private static LookupStopLookup CreateStopLookup(NoLookUpPlugInSettingModel pSettings)
        {
            // Starts inactive; Active is set only after all rule values are in place.
            var plugin = new LookupStopLookup { Active = false, Enabled = true, Priority = 1 };

            plugin.EnableMinLength = pSettings.NoLookUp_MinLengthEnabled;
            plugin.MinLengthOfNumber = pSettings.NoLookUp_MinLengthOfNumber;
            plugin.EnableCallDirection = pSettings.NoLookUp_DisableLookupDirection_Enabled;
            // The direction choices are checked in order, so IsBoth wins over IsIncoming when both
            // are true; with none chosen, CallDirection keeps its initial value.
            if (pSettings.NoLookUp_IsBoth == true)
            {
                plugin.CallDirection = (int)CallInfo.CallType.All;
            }
            else if (pSettings.NoLookUp_IsIncoming == true)
            {
                // Incoming combines three flag values with bitwise OR, so inbound, external and
                // internal calls all match.
                plugin.CallDirection = (int)(CallInfo.CallType.Inbound | CallInfo.CallType.External | CallInfo.CallType.Internal);
            }
            else if (pSettings.NoLookUp_IsOutgoing == true)
            {
                plugin.CallDirection = (int)CallInfo.CallType.Outbound;
            }
            // Active is set last and comes only from IsPlugInSettingActivated.
            plugin.Active = pSettings.IsPlugInSettingActivated;

            return plugin;
        }

        private static Call NewCall(string pNumber, CallInfo.CallType pType)
        {
            var call = new Call();
            call.CallInfo.CalledNumber = pNumber;
            call.CallInfo.Type = pType;
            return call;
        }

        #endregion

        #region Job

        [Fact]
        public void DefaultSettingsStopTheLookupOfOutgoingCallsOnly()
        {
            ProgramEnvironment.Prepare();
            // The defaults come from the same list the program starts with, found by type.
            NoLookUpPlugInSettingModel defaults = new DefaultPlugInSettingsLists().LookUp.Find(pModel => pModel is NoLookUpPlugInSettingModel) as NoLookUpPlugInSettingModel;
            LookupStopLookup stopLookup = CreateStopLookup(defaults);

            Assert.True(stopLookup.Active);
            // Outbound calls are stopped; external ones pass on to the following lookups.
            Assert.True(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.Outbound)));
            Assert.False(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.External)));
        }

        #endregion

        #region Rules

        [Fact]
        public void NumberShorterThanTheMinimumLengthStopsTheLookupOnlyWhileTheRuleIsOn()
        {
            var settings = new NoLookUpPlugInSettingModel { NoLookUp_MinLengthOfNumber = 5, IsPlugInSettingActivated = true };
            LookupStopLookup ruleOff = CreateStopLookup(settings);
            settings.NoLookUp_MinLengthEnabled = true;
            LookupStopLookup ruleOn = CreateStopLookup(settings);

            // With the rule off, a 4-digit number passes even though the minimum is 5.
            Assert.False(ruleOff.ReverseLookup(NewCall("1234", CallInfo.CallType.External)));
            Assert.True(ruleOn.ReverseLookup(NewCall("1234", CallInfo.CallType.External)));
            // A number exactly as long as the minimum passes; only shorter numbers stop the chain.
            Assert.False(ruleOn.ReverseLookup(NewCall("12345", CallInfo.CallType.External)));
        }

        [Fact]
        public void IncomingChoiceStopsInboundExternalAndInternalCallsButNotOutboundOnes()
        {
            LookupStopLookup stopLookup = CreateStopLookup(new NoLookUpPlugInSettingModel
            {
                NoLookUp_DisableLookupDirection_Enabled = true,
                NoLookUp_IsIncoming = true
            });

            Assert.True(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.External)));
            Assert.True(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.Inbound)));
            // A 2-digit internal number stops here through its type alone, since the length rule
            // is not enabled.
            Assert.True(stopLookup.ReverseLookup(NewCall("21", CallInfo.CallType.Internal)));
            Assert.False(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.Outbound)));
        }

        [Fact]
        public void BothDirectionsChoiceStopsEveryCallExceptTestCalls()
        {
            LookupStopLookup stopLookup = CreateStopLookup(new NoLookUpPlugInSettingModel
            {
                NoLookUp_DisableLookupDirection_Enabled = true,
                NoLookUp_IsBoth = true,
                NoLookUp_IsIncoming = true
            });

            // IsIncoming is also set, yet outbound calls stop because IsBoth is checked first.
            Assert.True(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.Outbound)));
            Assert.True(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.External)));
            // The Test type is not covered by the All value here, so test calls still run the
            // lookups.
            Assert.False(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.Test)));
        }

        [Fact]
        public void ChosenDirectionIsIgnoredWhileTheDirectionRuleIsOff()
        {
            // IsBoth alone sets a direction, but NoLookUp_DisableLookupDirection_Enabled stays
            // false, so no call is stopped by its type.
            LookupStopLookup stopLookup = CreateStopLookup(new NoLookUpPlugInSettingModel { NoLookUp_IsBoth = true });

            Assert.False(stopLookup.ReverseLookup(NewCall("0301234567", CallInfo.CallType.Outbound)));
        }

        #endregion
    }
}
