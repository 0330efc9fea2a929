/*
 * Keeps the in-memory lists of calls, contacts and telephone lines, plus the collection of calls
 * that are active right now. Calls and contacts are mirrored into application settings objects
 * that are reloaded at construction and saved after changes. Most changes run on the dispatcher
 * captured at construction, then raise the matching event, then save. Saving is skipped while a
 * BeginCallUpdate/EndCallUpdate or BeginContactUpdate/EndContactUpdate batch is open, and the End
 * method saves once. Adding or removing an active call also updates the matching line's call list
 * and free status and raises LineChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using System.Windows.Threading;
using CallSettings = SmartCallMonitorApplication.DataAccess.Calls;
using ContactSettings = SmartCallMonitorApplication.DataAccess.Contacts;

namespace SmartCallMonitorApplication.DataAccess
{
  public class DataRepository
  {
    #region Member Variables

      /// <summary>
      /// Dispatcher.CurrentDispatcher yields the dispatcher of the thread that constructs the
      /// repository, so every Invoke and BeginInvoke below runs its work on that thread, including
      /// all changes to the observable CurrentCalls.
      /// </summary>
      private readonly Dispatcher m_Dispatcher = Dispatcher.CurrentDispatcher;

    private readonly CurrentCallEqualityComparer m_CurrentCallComparer = new CurrentCallEqualityComparer();

    private readonly CallEqualityComparer m_CallComparer = new CallEqualityComparer();

    private readonly ContactEqualityComparer m_ContactComparer = new ContactEqualityComparer();

    /// <summary>
    /// While true, AddCall and RemoveCall skip saving. BeginCallUpdate sets it and EndCallUpdate
    /// clears it and saves once.
    /// </summary>
    private bool m_ChangingCalls;

    /// <summary>
    /// Same batching switch for contacts, checked by AddContact, UpdateContactInfo and
    /// RemoveContact.
    /// </summary>
    private bool m_ChangingContacts;

    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// Order matters here: the lists must exist before loading, and contacts are loaded before
    /// calls so SetReferencesForCalls can link each call to its contact. The empty lists assigned
    /// to ContactsRef and CallsRef are replaced when the load methods call Reload on the settings.
    /// </summary>
    public DataRepository()
    {
      Calls = new List<Call>();
      Contacts = new List<Contact>();
      Lines = new List<Line>();

      CurrentCalls = new ObservableCollection<Call>();
      ContactsRef = new ContactList();
      CallsRef = new CallList();

      LoadContactsFromPersistent();
      LoadCallsFromPersistent();

      SetReferencesForCalls();

      // Hands GoogleHelper this instance through a static property, so a repository built later
      // replaces it there.
      GoogleHelper.DataRepository = this;
    }

    #endregion Constructors

    #region Current Calls

    public ObservableCollection<Call> CurrentCalls { get; set; }

    public event EventHandler<CallAddedEventArgs> CallStarted;
    public event EventHandler<CallRemovedEventArgs> CallFinished;

    /// <summary>
    /// Invoke is synchronous, so callAdded is set inside the delegate before it is returned. The
    /// method returns false when the comparer finds an equal active call, and then raises no
    /// events. The line's CurrentCalls and Status are updated only when LineChanged has subscribers
    /// and a line with the call's permanent id exists.
    /// </summary>
    public bool AddCurrentCall(Call pCall)
    {
      bool callAdded = false;

      m_Dispatcher.Invoke(() =>
      {
        if (!CurrentCalls.Contains(pCall, m_CurrentCallComparer))
        {
          CurrentCalls.Add(pCall);
          callAdded = true;

          if (CallStarted != null)
          {
            CallStarted(this, new CallAddedEventArgs(pCall));
          }

          if (LineChanged != null)
          {
            Line line = Lines.Find(l => l.CallingLinePermanentId == pCall.CallInfo.CallingLinePermanentId);

            if (line != null)
            {
              line.CurrentCalls.Add(pCall);
              // Status is false while the line carries at least one current call;
              // RemoveCurrentCall sets it back to true when the count reaches zero.
              line.Status = false;

              LineChanged(new LineChangedEventArgs(line));
            }
          }
        }
      });

      return callAdded;
    }

    public bool AddCurrentCall(CallAdapter pCall)
    {
      return AddCurrentCall(pCall.Model);
    }

    public bool ContainsCurrentCall(Call pCall)
    {
      return CurrentCalls.Contains(pCall, m_CurrentCallComparer);
    }

    /// <summary>
    /// Matches on both the line permanent id and the call id instead of using
    /// m_CurrentCallComparer. ToList searches a snapshot of the collection, and the method returns
    /// null when nothing matches.
    /// </summary>
    public Call GetCurrentCall(Call pCall)
    {
      return CurrentCalls.ToList().Find(call =>
        {
          if (call.CallInfo.CallingLinePermanentId == pCall.CallInfo.CallingLinePermanentId)
          {
            return call.CallInfo.Id == pCall.CallInfo.Id;
          }

        return false;
      });
    }

    /// <summary>
    /// The presence check runs on the caller's thread before the dispatcher work. After the work,
    /// the call history is saved whatever m_ChangingCalls says.
    /// </summary>
    public void RemoveCurrentCall(Call pCall)
    {
      if (!CurrentCalls.Contains(pCall, m_CurrentCallComparer))
        return;

      m_Dispatcher.Invoke(() =>
        {
          CurrentCalls.Remove(pCall);

          // The duration is stopped and the flags cleared before CallFinished, so handlers see the
          // ended state.
          pCall.EndDurationUpdate();

          pCall.Flags.Clear();
 
          if (CallFinished != null)
          {
            CallFinished(this, new CallRemovedEventArgs(pCall));
          }

          if (LineChanged != null)
          {
            Line line = Lines.Find(l => l.CallingLinePermanentId == pCall.CallInfo.CallingLinePermanentId);

            if (line != null)
            {
              line.CurrentCalls.Remove(pCall);
              line.Status = (line.CurrentCalls.Count == 0);

              LineChanged(new LineChangedEventArgs(line));
            }
          }
        });

      SaveCallsPersistent();
    }

    /// <summary>
    /// Walks backwards because each RemoveCurrentCall shrinks CurrentCalls. With three calls it
    /// visits indices 2, 1, 0 and saves the call history three times. Each call is marked invalid
    /// with Unknown status before removal, so CallFinished handlers see that state.
    /// </summary>
    public void DisposeCurrentCalls()
    {
      for (var i = CurrentCalls.Count - 1; i >= 0; i--)
      {
        CurrentCalls[i].CallInfo.IsInfoValid = false;
        CurrentCalls[i].CallInfo.Status = CallInfo.CallStatus.Unknown;

        RemoveCurrentCall(CurrentCalls[i]);
      }
    }
    #endregion Current Calls

    #region Calls

    public List<Call> Calls { get; set; }

    public event EventHandler<CallAddedEventArgs> CallAdded;
    public event EventHandler<CallRemovedEventArgs> CallRemoved;
    public event EventHandler<CallChangedEventArgs> CallInformationUpdated;

    /// <summary>
    /// Backed by the Calls settings object. The getter creates an empty list when the setting is
    /// null, so callers never receive null.
    /// </summary>
    public CallList CallsRef
    {
      get
      {
        if (CallSettings.Default.CallListSetting == null)
        {
          CallSettings.Default.CallListSetting = new CallList();
        }

        return CallSettings.Default.CallListSetting;
      }
      set
      {
        CallSettings.Default.CallListSetting = value;
      }
    }

    public void BeginCallUpdate()
    {
      m_ChangingCalls = true;
    }

    public void EndCallUpdate()
    {
      m_ChangingCalls = false;

      SaveCallsPersistent();
    }

    public void AddCall(CallAdapter pCallAdapter)
    {
      AddCall(pCallAdapter.Model);
    }

    /// <summary>
    /// All checks run on the dispatcher. A null call is logged and ignored, and a call that
    /// m_CallComparer finds equal to a stored one is ignored without an event.
    /// </summary>
    public void AddCall(Call pCall)
    {
      m_Dispatcher.Invoke(() =>
        {
          if (pCall == null)
          {
            CallMonitorControl.Helper.DebugHelper.WriteLine("pCall is null");

            return;
          }

          if (ContainsCall(pCall))
          {
            return;
          }

          Calls.Add(pCall);

          if (CallAdded != null)
          {
            CallAdded(this, new CallAddedEventArgs(pCall));
          }

          if (!m_ChangingCalls)
          {
            SaveCallsPersistent();
          }
        });
    }

    public bool ContainsCall(CallAdapter pCallAdapter)
    {
      return ContainsCall(pCallAdapter.Model);
    }

    public bool ContainsCall(Call pCall)
    {
      if (pCall == null)
        return false;

      return Calls.Contains(pCall, m_CallComparer);
    }

    /// <summary>
    /// Not marshalled onto the dispatcher. List.Remove uses the call's own equality, not
    /// m_CallComparer, and the method returns false with no event when nothing was removed.
    /// </summary>
    public bool RemoveCall(Call pCall)
    {
      if (pCall == null)
      {
        CallMonitorControl.Helper.DebugHelper.WriteLine("pCall is null");

        return false;
      }

      if (!Calls.Remove(pCall))
      {
        return false;
      }

      if (CallRemoved != null)
      {
        CallRemoved(this, new CallRemovedEventArgs(pCall));
      }

      if (!m_ChangingCalls)
      {
        SaveCallsPersistent();
      }

      return true;
    }

    public bool RemoveCall(CallAdapter pCallAdapter)
    {
      return RemoveCall(pCallAdapter.Model);
    }

    /// <summary>
    /// Duration updating starts before the event is forwarded, and handlers receive this repository
    /// as sender instead of the original one.
    /// </summary>
    public void OnCallInformationUpdated(object pSender, CallChangedEventArgs pArgs)
    {
      if (pArgs.ChangedCall.CallInfo.Status == CallInfo.CallStatus.Connected)
      {
        pArgs.ChangedCall.StartDurationUpdate();
      }

      if (CallInformationUpdated != null)
      {
        CallInformationUpdated(this, pArgs);
      }
    }

    /// <summary>
    /// Rebuilds the whole settings list from Calls and then saves the settings, so every save
    /// writes the full history.
    /// </summary>
    public void SaveCallsPersistent()
    {
      CallsRef.Clear();

      foreach (Call call in Calls)
      {
        CallsRef.Add(call);
      }

      CallSettings.Default.Save();
    }

    /// <summary>
    /// Reload replaces in-memory settings values with the stored ones. Flags are cleared on every
    /// loaded call before it joins Calls.
    /// </summary>
    private void LoadCallsFromPersistent()
    {
        CallSettings.Default.Reload();

        foreach (Call call in CallsRef)
        {
            call.Flags.Clear();
            Calls.Add(call);
        }
    }

    #region Helpers

    /// <summary>
    /// Links each call to the contact found by its called number. Calls without a match keep
    /// whatever ContactModel they already had.
    /// </summary>
    private void SetReferencesForCalls()
    {
      foreach (Call call in Calls)
      {
        Contact contact = GetContactByNumber(call.CallInfo.CalledNumber);

        if (contact == null)
        {
          continue;
        }

        call.ContactModel = contact;
      }
    }

    #endregion Helpers

    #endregion Calls

    #region Contacts

    public List<Contact> Contacts { get; private set; }

    public event EventHandler<ContactAddedEventArgs> ContactAdded;
    public event EventHandler<ContactRemovedEventArgs> ContactRemoved;
    public event EventHandler<ContactUpdatedEventArgs> ContactUpdated;

    public ContactList ContactsRef
    {
      get
      {
        if (ContactSettings.Default.ContactListSetting == null)
        {
          ContactSettings.Default.ContactListSetting = new ContactList();
        }

        return ContactSettings.Default.ContactListSetting;
      }
      set
      {
        ContactSettings.Default.ContactListSetting = value;
      }
    }

    public void BeginContactUpdate()
    {
      m_ChangingContacts = true;
    }

    public void EndContactUpdate()
    {
      m_ChangingContacts = false;

      SaveContactsPersistent();
    }

    public bool AddContactSync(ContactAdapter pContactAdapter)
    {
      return AddContactSync(pContactAdapter.Model);
    }

    /// <summary>
    /// Invoke blocks until AddContact has run on the dispatcher thread, so the returned flag is its
    /// real result.
    /// </summary>
    public bool AddContactSync(Contact pContact)
    {
      bool added = false;

      m_Dispatcher.Invoke(() =>
        {
          added = AddContact(pContact);
        });

      return added;
    }

    /// <summary>
    /// BeginInvoke queues the work and returns at once, so the caller cannot learn whether the
    /// contact was accepted.
    /// </summary>
    public void AddContactAsync(Contact pContact)
    {
      m_Dispatcher.BeginInvoke((Action)delegate()
      {
          AddContact(pContact);
      });
    }

    /// <summary>
    /// Rejects null, any contact that shares a phone number with a stored one (checked through
    /// GetContactByNumber), and any contact whose data ContactAdapter reports as invalid.
    /// </summary>
    private bool AddContact(Contact pContact)
    {
        if (pContact == null)
        {
            DebugHelper.WriteLine("pContact is null");

            return false;
        }

        if (ContainsContact(pContact))
            return false;

        if (!new ContactAdapter(pContact).IsContactDataValid())
            return false;

        Contacts.Add(pContact);

        if (ContactAdded != null)
            ContactAdded(this, new ContactAddedEventArgs(pContact));

        if (!m_ChangingContacts)
        {
            SaveContactsPersistent();
        }

        return true;
    }

    public Contact GetOutlookReferencedContact(OutlookItemReference pReference)
    {
      return Contacts.Find(c => c.OutlookContactReference != null && c.OutlookContactReference.EntryID == pReference.EntryID);
    }

    /// <summary>
    /// Tries the updated contact's numbers in order and stops at the first stored contact whose
    /// number list contains one of them. Example: with numbers A and B, where only B is stored, the
    /// contact holding B is updated. Returns false when no number matches.
    /// </summary>
    public bool UpdateContact(Contact pUpdatedContact)
    {
      Contact contactInRepo = null;

      foreach (PhoneNumber number in pUpdatedContact.ContactData.PhoneNumbers)
      {
        contactInRepo = Contacts.Find(c => c.ContactData.PhoneNumbers.Contains(number));

        if (contactInRepo != null)
          break;
      }

      if (contactInRepo == null)
        return false;

      UpdateContactInfo(pUpdatedContact, contactInRepo);

      return true;
    }

    /// <summary>
    /// When the number collections differ by Equals, the stored numbers are rebuilt through
    /// AddPhoneNumber. UpdateContactInfo then replaces them again with a clone whenever the Outlook
    /// contact has any numbers.
    /// </summary>
    public void UpdateContactFromOutlook(Contact pContactFromOutlook, Contact pContactInRepo)
    {
      if (!pContactInRepo.ContactData.PhoneNumbers.Equals(pContactFromOutlook.ContactData.PhoneNumbers))
      {
        pContactInRepo.ContactData.PhoneNumbers.Clear();

        foreach (PhoneNumber number in pContactFromOutlook.ContactData.PhoneNumbers)
        {
          pContactInRepo.AddPhoneNumber(number);
        }
      }

      UpdateContactInfo(pContactFromOutlook, pContactInRepo);
    }

    public bool HasOutlookContact(string pOlEntryId)
    {
      return Contacts.Any(contact => contact.OutlookContactReference != null && contact.OutlookContactReference.EntryID == pOlEntryId);
    }

    public Contact GetOutlookContact(string pOlEntryId)
    {
        return Contacts.Find(contact => contact.OutlookContactReference != null 
                                    && contact.OutlookContactReference.EntryID == pOlEntryId);
    }

    /// <summary>
    /// Copies only non-empty names and ids, but always copies OutlookContactReference, even when it
    /// is null. Collections are replaced by clones only when the source has entries, so an empty
    /// source list keeps the stored entries.
    /// </summary>
    private void UpdateContactInfo(Contact pContact, Contact pContactToUpdate)
    {
      if (pContactToUpdate == null)
        return;

      if (!pContact.FirstName.IsNullOrEmpty())
      {
        pContactToUpdate.FirstName = pContact.FirstName;
      }

      if (!pContact.LastName.IsNullOrEmpty())
      {
        pContactToUpdate.LastName = pContact.LastName;
      }

      if (!pContact.CompanyName.IsNullOrEmpty())
      {
        pContactToUpdate.CompanyName = pContact.CompanyName;
      }

      if (!pContact.Id.IsNullOrEmpty())
      {
        pContactToUpdate.Id = pContact.Id;
      }

      pContactToUpdate.OutlookContactReference = pContact.OutlookContactReference;

      if (pContact.Picture != null)
      {
        if (pContact.Picture.HasPictureData)
        {
          // The old picture path goes to PictureManager as unused before the new picture is copied
          // locally. The path of the local copy is stored, not the source path.
          if (pContactToUpdate.Picture.HasPictureData)
          {
            PictureManager.AddUnusedPicture(pContactToUpdate.Picture.SourcePath);
          }

          string path = PictureManager.CopyLocalContactPicture(pContact.Picture.SourcePath);

          pContactToUpdate.Picture.SourcePath = path;
        }
      }

      if (pContact.ContactData.Addresses.Count != 0)
      {
        pContactToUpdate.ContactData.Addresses = pContact.ContactData.Addresses.Clone();
      }

      if (pContact.ContactData.EmailAddresses.Count != 0)
      {
        pContactToUpdate.ContactData.EmailAddresses = pContact.ContactData.EmailAddresses.Clone();
      }

      if (pContact.ContactData.PhoneNumbers.Count != 0)
      {
        pContactToUpdate.ContactData.PhoneNumbers = pContact.ContactData.PhoneNumbers.Clone();
      }

      if (ContactUpdated != null)
      {
        ContactUpdated(this, new ContactUpdatedEventArgs(pContactToUpdate));
      }

      if (!m_ChangingContacts)
      {
        SaveContactsPersistent();
      }
    }
    public bool ContainsContact(ContactAdapter pContactAdapter)
    {
      return ContainsContact(pContactAdapter.Model);
    }

    /// <summary>
    /// Membership is decided by phone number, not by reference. The contact counts as present if
    /// any of its numbers resolves to a stored contact, and a contact with no numbers never does.
    /// </summary>
    public bool ContainsContact(Contact pContact)
    {
        if (pContact == null)
            return false;

        return pContact.ContactData.PhoneNumbers.Any(number => GetContactByNumber(number.Number) != null);
    }

    public bool ContainsContact(string pNumber)
    {
      return GetContactByNumber(pNumber) != null;
    }

    public void OnContactUpdated(object pSender, ContactUpdatedEventArgs pArgs)
    {
      if (ContactUpdated != null)
      {
        ContactUpdated(pSender, pArgs);
      }
    }

    /// <summary>
    /// Runs on the caller's thread. It returns false for null or when none of the contact's numbers
    /// match, and otherwise raises ContactRemoved with an adapter wrapping the contact.
    /// </summary>
    public bool RemoveContact(Contact pContact)
    {
      if (pContact == null)
      {
        CallMonitorControl.Helper.DebugHelper.WriteLine("pContact is null");

        return false;
      }

      if (!ContainsContact(pContact))
        return false;

      Contacts.Remove(pContact);

      if (ContactRemoved != null)
      {
        ContactRemoved(this, new ContactRemovedEventArgs(new ContactAdapter(pContact)));
      }

      if (!m_ChangingContacts)
      {
        SaveContactsPersistent();
      }

      return true;
    }

    public bool RemoveContact(ContactAdapter pContactAdapter)
    {
      return RemoveContact(pContactAdapter.Model);
     }

    /// <summary>
    /// Pairs every contact with each of its numbers and compares the query against five forms of
    /// every number. It returns the first contact in list order with any matching form, or null. If
    /// two contacts both hold the queried number, the earlier one wins.
    /// </summary>
    public Contact GetContactByNumber(string pPhoneNumber)
    {
      Contact contact = Contacts
                      .SelectMany(c => c.ContactData.PhoneNumbers, (c, number) => new { c, number })
                      .Where(a => a.number.Number.Equals(pPhoneNumber) 
                        || (a.number.RegionCodeAndLocalNumber != null && a.number.RegionCodeAndLocalNumber.Equals(pPhoneNumber)) 
                        || (a.number.RegionCodeAndLocalNumberWithoutZero != null && a.number.RegionCodeAndLocalNumberWithoutZero.Equals(pPhoneNumber))
                        || (a.number.FullNumberWithLeadingPlus.Equals(pPhoneNumber)) 
                        || (a.number.FullNumberWithLeadingZeros.Equals(pPhoneNumber)))
                      .Select(a => a.c).FirstOrDefault();
      return contact;
    }

    /// <summary>
    /// Like SaveCallsPersistent: rebuilds the settings list from Contacts and saves it whole.
    /// </summary>
    public void SaveContactsPersistent()
    {
        ContactsRef.Clear();

        foreach (Contact contact in Contacts)
        {
            ContactsRef.Add(contact);
        }

        ContactSettings.Default.Save();
    }

    private void LoadContactsFromPersistent()
    {
        ContactSettings.Default.Reload();

        foreach (Contact contact in ContactsRef)
        {
            Contacts.Add(contact);
        }
    }

    #endregion Contacts

    #region Lines

    public List<Line> Lines { get; private set; }

    public event Action<LineAddedEventArgs> LineAdded;
    public event Action<LineChangedEventArgs> LineChanged;
    public event Action<Line> LineRemoved;

    /// <summary>
    /// The null check runs inside Invoke, so the ArgumentNullException surfaces to the caller
    /// through the dispatcher. A line already in Lines (by its own equality) is skipped without an
    /// event.
    /// </summary>
    public void AddLine(Line pLine)
    {
      m_Dispatcher.Invoke(() =>
        {
          if (pLine == null)
            throw new ArgumentNullException("pLine");

          if (Lines.Contains(pLine))
          {
            return;
          }

          Lines.Add(pLine);

          if (LineAdded != null)
          {
            LineAdded(new LineAddedEventArgs(pLine));
          }
        });
    }

    public bool ContainsLine(Line pLine)
    {
      if (pLine == null)
        throw new ArgumentNullException("pLine");

      return Lines.Contains(pLine);
    }

    /// <summary>
    /// LineRemoved is raised whether or not the line was actually in Lines.
    /// </summary>
    public void RemoveLine(Line pLine)
    {
      m_Dispatcher.Invoke(() =>
        {
          Lines.Remove(pLine);

          if (LineRemoved != null)
          {
            LineRemoved(pLine);
          }
        });
    }

    /// <summary>
    /// Finds the line by its permanent id and expects it to be present in Lines. Runs on the
    /// caller's thread and raises LineChanged after setting Monitoring.
    /// </summary>
    public void OnLineMonitoringChanged(object pSender, MonitoringChangedEventArgs pArgs)
    {
      Line line = Lines.Find(l => pArgs.Line.PermanentId == l.CallingLinePermanentId);

      line.Monitoring = pArgs.MonitoringActive;

      if (LineChanged != null)
      {
        LineChanged(new LineChangedEventArgs(line));
      }
    }

    #endregion Lines
  }
}
