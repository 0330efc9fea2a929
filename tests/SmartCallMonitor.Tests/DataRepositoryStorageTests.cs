/*
 * Each test saves through one DataRepository and then builds a new DataRepository, whose
 * constructor loads what was saved, so the second instance plays the next program run. Every test
 * starts from TestData.EmptyRepository because all of them share the same stored Calls and
 * Contacts files. The tests check three things: loaded calls point at the loaded contact object,
 * transient call flags are not kept, and RemoveCall, RemoveContact and UpdateContact write their
 * change and raise their events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.Models;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// Journal and contacts storage between runs: what one run of the program saves, the next run's
    /// repository loads (the Calls and Contacts settings stores).
    /// </summary>
    public class DataRepositoryStorageTests
    {
        #region Job

        [Fact]
        public void JournalAndContactsSavedInOneRunAreLoadedInTheNextWithCallsJoinedToTheirContacts()
        {
            // Starting empty means the counts below reflect only the calls added here, not calls
            // left by an earlier test.
            DataRepository firstRun = TestData.EmptyRepository();
            var start = new DateTime(2024, 3, 5, 14, 7, 9);
            // The contact's area code "30" and number "1234567" are what the first call's
            // "0301234567" is expected to join to; the second call's "0897654321" matches no
            // contact.
            firstRun.Contacts.Add(TestData.NewContact("Max", "Muster", "30", "1234567"));
            firstRun.Calls.Add(TestData.NewCall("0301234567", start));
            firstRun.Calls.Add(TestData.NewCall("0897654321", start.AddHours(1)));

            firstRun.SaveContactsPersistent();
            firstRun.SaveCallsPersistent();
            // Nothing is loaded by hand: the constructor alone must read both stores and join the
            // calls to contacts.
            var nextRun = new DataRepository();

            Assert.Equal(2, nextRun.Calls.Count);
            // Single throws on zero or several matches, so a call loaded twice would also fail
            // here.
            Call known = nextRun.Calls.Single(pCall => pCall.CallInfo.CalledNumber == "0301234567");
            Assert.Equal(start, known.CallInfo.StartTime);
            Assert.Equal(CallInfo.CallStatus.Finished, known.CallInfo.Status);
            // Assert.Same requires the loaded call to hold the very contact object in the loaded
            // contact list, not an equal copy.
            Assert.Same(nextRun.Contacts.Single(), known.ContactModel);
            Assert.Equal("Muster", nextRun.Contacts.Single().LastName);
            Assert.Equal("0301234567", nextRun.Contacts.Single().ContactData.PhoneNumbers.Single().Number);
            // The file is searched for at any depth below the prepared environment's folder, so
            // the test does not depend on the exact subfolder.
            Assert.True(Directory.GetFiles(Path.Combine(ProgramEnvironment.Prepare(), "JAM Software"), "SCM_journal.xml", SearchOption.AllDirectories).Any());
            Assert.True(Directory.GetFiles(Path.Combine(ProgramEnvironment.Prepare(), "JAM Software"), "SCM_contacts.xml", SearchOption.AllDirectories).Any());
        }

        #endregion

        #region Rules

        [Fact]
        public void LoadedCallsCarryNoTransientCallFlags()
        {
            DataRepository firstRun = TestData.EmptyRepository();
            Call call = TestData.NewCall("0301234567", DateTime.Now);
            // Both flags are set before saving, so only the save-and-load path can make them false
            // again.
            call.Flags.CanAnswer = true;
            call.Flags.CanDrop = true;
            firstRun.Calls.Add(call);
            firstRun.SaveCallsPersistent();

            Call loaded = new DataRepository().Calls.Single();

            Assert.False(loaded.Flags.CanAnswer);
            Assert.False(loaded.Flags.CanDrop);
        }

        [Fact]
        public void RemovingACallSavesAtOnceOutsideABatchAndOnlyAtTheBatchEndInsideOne()
        {
            DataRepository repository = TestData.EmptyRepository();
            Call first = TestData.NewCall("0301234567", DateTime.Now);
            Call second = TestData.NewCall("0897654321", DateTime.Now);
            repository.Calls.Add(first);
            repository.Calls.Add(second);
            // Baseline: two calls are stored before any removal.
            repository.SaveCallsPersistent();
            var removed = new List<Call>();
            repository.CallRemoved += (pSender, pArgs) => removed.Add(pArgs.Call);

            // Outside a batch RemoveCall writes at once, so the stored count drops from 2 to 1
            // without any explicit save.
            Assert.True(repository.RemoveCall(first));
            int storedAfterSingleRemoval = new DataRepository().Calls.Count;
            // Between BeginCallUpdate and EndCallUpdate a removal changes memory and raises its
            // event, but storage still holds 1 call until EndCallUpdate writes, after which it
            // holds 0.
            repository.BeginCallUpdate();
            Assert.True(repository.RemoveCall(second));
            int storedInsideBatch = new DataRepository().Calls.Count;
            repository.EndCallUpdate();
            int storedAfterBatch = new DataRepository().Calls.Count;

            Assert.Equal(1, storedAfterSingleRemoval);
            Assert.Equal(1, storedInsideBatch);
            Assert.Equal(0, storedAfterBatch);
            // CallRemoved fires once per removal and in removal order, both inside and outside the
            // batch.
            Assert.Equal(new[] { first, second }, removed);
        }

        [Fact]
        public void RemovingNothingOrACallThatIsNotInTheJournalFails()
        {
            DataRepository repository = TestData.EmptyRepository();

            // A null call and a call that was never added both return false instead of throwing.
            Assert.False(repository.RemoveCall((Call)null));
            Assert.False(repository.RemoveCall(TestData.NewCall("0301234567", DateTime.Now)));
        }

        [Fact]
        public void RemovedContactIsGoneInTheNextRunAndAContactWithAnUnknownNumberIsNotRemoved()
        {
            DataRepository repository = TestData.EmptyRepository();
            Contact stored = TestData.NewContact("Max", "Muster", "30", "1234567");
            repository.Contacts.Add(stored);
            repository.SaveContactsPersistent();

            // The other contact's number "89"/"7654321" matches no stored contact, so nothing is
            // removed; the stored contact's removal then reaches storage without a save call.
            Assert.False(repository.RemoveContact(TestData.NewContact("Anna", "Beispiel", "89", "7654321")));
            Assert.True(repository.RemoveContact(stored));

            Assert.Empty(new DataRepository().Contacts);
        }

        [Fact]
        public void UpdatedContactKeepsStoredValuesTheUpdateLeavesEmptyAndIsSaved()
        {
            DataRepository repository = TestData.EmptyRepository();
            Contact stored = TestData.NewContact("Max", "Muster", "30", "1234567");
            stored.CompanyName = "Muster GmbH";
            repository.Contacts.Add(stored);
            repository.SaveContactsPersistent();
            // Same number as the stored contact, which lets the update find it; LastName is null
            // and no company is set.
            Contact update = TestData.NewContact("Maximilian", null, "30", "1234567");
            var updated = new List<Contact>();
            repository.ContactUpdated += (pSender, pArgs) => updated.Add(pArgs.UpdatedContact);

            Assert.True(repository.UpdateContact(update));
            Assert.False(repository.UpdateContact(TestData.NewContact("Anna", "Beispiel", "89", "7654321")));

            Contact loaded = new DataRepository().Contacts.Single();
            // The new first name replaces the old one, while the null last name and the missing
            // company leave the stored "Muster" and "Muster GmbH" in place.
            Assert.Equal("Maximilian", loaded.FirstName);
            Assert.Equal("Muster", loaded.LastName);
            Assert.Equal("Muster GmbH", loaded.CompanyName);
            // ContactUpdated reports the stored instance that was changed, not the update object
            // that was passed in.
            Assert.Equal(new[] { stored }, updated);
        }

        #endregion
    }
}
