/*
 * Journal plugin that turns each call into a journal entry through OutlookHelper. Subject, group
 * and body come from the three template properties, and the plugin acts only while OutlookHelper
 * reports availability.
 */
using System;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.Adapter;
using static SmartCallMonitorApplication.Models.CallInfo;
using SmartCallMonitorApplication.Utils.Helper;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal
{
   [Serializable]
   public class OutlookJournal : CallPluginJournal
   {
      public string JournalSubjectTemplate { get; set; }
      public string JournalGroupTemplate { get; set; }
      public string JournalBodyTemplate { get; set; }


      public override void StartJournal()
      {
         this.Active = true;
      }

      public override void StopJournal()
      {
         this.Active = false;
      }

      /// <summary>
      /// Ignores the call itself and accepts every call whenever OutlookHelper.IsAvailable is true.
      /// </summary>
      public override bool ShallActOnCall(Call pCall)
      {
         return OutlookHelper.IsAvailable;
      }

      public override void WriteCall(Call pCall)
      {
         if (!ShallActOnCall(pCall)) return;

         CallAdapter callAdapter = new CallAdapter(pCall);
         // Availability is read again after the CallAdapter is built. If the state changes between
         // the two reads, the entry is skipped instead of calling CreateJournalEntry.
         if (OutlookHelper.IsAvailable)
         {
            OutlookHelper.CreateJournalEntry(callAdapter, JournalSubjectTemplate, JournalGroupTemplate, JournalBodyTemplate, false);
         }
      }

      public override void Write(string pText)
      {

      }
   }
}
