/*
 * Journal plugin that copies the contact of a written call into the DataRepository's contact book.
 * WriteCall first drops calls whose contact came from a lookup source that needs no copy. It then
 * skips numbers the repository already holds, and only after that adds the call's ContactModel.
 * StartJournal and StopJournal only toggle Active.
 */
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using static SmartCallMonitorApplication.Models.CallInfo;
using SmartCallMonitorApplication.Utils.Helper;
using System;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal
{
   [Serializable]
   public class AddContactBookJournal : CallPluginJournal
   {
      private readonly DataRepository m_DataRepository;
      public AddContactBookJournal(DataRepository pRepository)
      {
         m_DataRepository = pRepository;
      }

      private bool m_AddOutlookContacts = false;
      private bool m_AddGoogleContacts = false;

      public override void StartJournal()
      {
         this.Active = true;
      }

      public override void StopJournal()
      {
         this.Active = false;
      }

      [MigrateSettings(MigrationBehaviour.Migrate)]
      public bool AddOutlookContacts
      {
         get { return m_AddOutlookContacts; }
         set { m_AddOutlookContacts = value; }
      }

      [MigrateSettings(MigrationBehaviour.Migrate)]
      public bool AddGoogleContacts
      {
         get { return m_AddGoogleContacts; }
         set { m_AddGoogleContacts = value; }
      }

      public override void WriteCall(Call pCall)
      {
         if (pCall == null)
            return;

         if (!ShallActOnCall(pCall))
            return;

         // Filtering by LookedUpBy applies only when a lookup has tagged the contact, and an
         // untagged contact goes straight to the duplicate check. Contacts tagged
         // LookupInternalContacts are always skipped. LookupGoogleContacts and LookupOutlook tags
         // are skipped only when AddGoogleContacts or AddOutlookContacts is true; with the flag
         // false, such a contact falls through and may be added.
         if (pCall.ContactModel.LookedUpBy != null)
         {
            // no need for throwing internal to book.
            if (pCall.ContactModel.LookedUpBy.Equals("LookupInternalContacts"))
            {
               DebugHelper.WriteLine("skipping internal Contact");
               return;
            }
            // no need for throwing Google to book.
            if (AddGoogleContacts)
            {
               if (pCall.ContactModel.LookedUpBy.Equals("LookupGoogleContacts"))
               {
                  DebugHelper.WriteLine("skipping Google Contact");
                  return;
               }
            }
            // no need for throwing Outlook to book.
            if (AddOutlookContacts)
            {
               if (pCall.ContactModel.LookedUpBy.Equals("LookupOutlook"))
               {
                  DebugHelper.WriteLine("skipping Outlook Contact");
                  return;
               }
            }
         }
         // checking if in Book ; if ture , do not save to book
         if (m_DataRepository.ContainsContact(pCall.CallInfo.CalledNumber))
         {
            return;
         }

         m_DataRepository.AddContactSync(pCall.ContactModel);
      }

      public override void Write(string pText)
      {

      }
   }
}
