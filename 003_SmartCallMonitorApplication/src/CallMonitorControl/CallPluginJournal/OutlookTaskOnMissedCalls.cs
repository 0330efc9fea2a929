/*
 * Journal plugin that creates an OutlookHelper task for each missed call, with title and body
 * taken from templates and an optional reminder.
 */
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using static SmartCallMonitorApplication.Models.CallInfo;
using System;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Adapter;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal
{
   [Serializable]
   public class OutlookTaskOnMissedCalls : CallPluginJournal
   {
      public bool ReminderEnabled { get; set; }

      public string TaskTitleTemplate { get; set; }
      public string TaskBodyTemplate { get; set; }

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
         // Only CallStatus.Missed passes, and ShallActOnCall is not called. pCall and its CallInfo
         // are dereferenced without a null check, so callers must pass a populated call.
         if (pCall.CallInfo.Status != CallStatus.Missed) return;

         CallAdapter callAdapter = new CallAdapter(pCall);
         OutlookHelper.CreateOutlookTask(callAdapter, ReminderEnabled, TaskTitleTemplate, TaskBodyTemplate, false);
      }

      public override void Write(string pText)
      {

      }
   }
}
