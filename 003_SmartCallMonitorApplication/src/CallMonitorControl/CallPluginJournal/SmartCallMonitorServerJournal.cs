/*
 * Journal plugin whose start and stop toggle Active but whose writes produce no output. WriteCall
 * only evaluates ShallActOnCall, which the base accepts for every call, and Write ignores its
 * text.
 */
using System;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.Models;
using static SmartCallMonitorApplication.Models.CallInfo;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Adapter;

namespace CallMonitorControl.CallPluginJournal
{
   [Serializable]
   public class SmartCallMonitorServerJournal : SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal.CallPluginJournal
   {
      public SmartCallMonitorServerJournal()
      {
         
      }

      public override void StartJournal()
      {
         this.Active = true;
      }

      public override void StopJournal()
      {
         this.Active = false;
      }

      public override void WriteCall(Call pCall)
      {
         // The result of ShallActOnCall is discarded, so overriding it changes nothing that
         // happens here.
         this.ShallActOnCall(pCall);
      }

      public override void Write(string pText)
      {
      }
   }
}
