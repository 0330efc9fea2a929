/*
 * Journal plugin that opens a send-mail dialog through OutlookHelper for each missed call, with
 * recipient, subject and body built from templates.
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
   public class SendMailOnMissedCallJournal : CallPluginJournal
   {
      public string MailSubjectTemplate { get; set; }
      public string MailBodyTemplate { get; set; }
      public string MailRecipientTemplate { get; set; }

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
         // Calls with any other status return at once. ShallActOnCall is not consulted, and a null
         // pCall or CallInfo would throw here.
         if (pCall.CallInfo.Status != CallStatus.Missed) return;

         CallAdapter callAdapter = new CallAdapter(pCall);
         // ShowSendMailDialog takes the recipient template first, ahead of subject and body, which
         // differs from the property order above.
         OutlookHelper.ShowSendMailDialog(callAdapter, MailRecipientTemplate, MailSubjectTemplate, MailBodyTemplate, false);
      }

      public override void Write(string pText)
      {

      }
   }
}
