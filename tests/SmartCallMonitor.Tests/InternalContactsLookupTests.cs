/*
 * Each test writes its contacts through one DataRepository, reads them back with a new one and
 * runs LookupInternalContacts.ReverseLookup on a call built from a number. On a match the lookup
 * returns true and the call's ContactModel takes the stored contact's names, with LookedUpBy set
 * to "LookupInternalContacts". Without a match it returns false and leaves the call's contact
 * object untouched.
 */
using System;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The lookup in the own address book: a caller is matched to a stored contact by number.
    /// </summary>
    public class InternalContactsLookupTests
    {
        #region Helpers

        /// <summary>
        /// A repository whose stored contacts are exactly the given ones, read back from storage as
        /// at the next start.
        /// </summary>
        private static DataRepository RepositoryWithStoredContacts(params Contact[] pContacts)
        {
            ProgramEnvironment.Prepare();
            var previousRun = new DataRepository();
            // Clearing before AddRange keeps contacts stored by earlier tests out, so the stored
            // set is exactly the arguments.
            previousRun.Contacts.Clear();
            previousRun.Contacts.AddRange(pContacts);
            previousRun.SaveContactsPersistent();

            // The returned repository has loaded the contacts from storage, so the lookup works on
            // them as read at a start.
            return new DataRepository();
        }

        #endregion

        #region Job

        [Fact]
        public void CallerWithANumberOfAStoredContactGetsThatContact()
        {
            DataRepository repository = RepositoryWithStoredContacts(TestData.NewContact("Max", "Muster", "30", "1234567"));
            // Priority 2 and always active, as MonitorControl creates it.
            var lookup = new LookupInternalContacts(repository) { Active = true, Priority = 2 };
            Call call = TestData.NewCall("0301234567", DateTime.Now);

            Assert.True(lookup.ReverseLookup(call));

            Assert.Equal("Max", call.ContactModel.FirstName);
            Assert.Equal("Muster", call.ContactModel.LastName);
            Assert.Equal("LookupInternalContacts", call.ContactModel.LookedUpBy);
        }

        #endregion

        #region Rules

        [Fact]
        public void NumberMatchesInEachOfItsStoredForms()
        {
            // Stored as the user typed it, so that each form matches only through its own field.
            var contact = new Contact { FirstName = "Max", LastName = "Muster" };
            // The stored full number keeps its space, "030 1234567", next to the separate area
            // code "30" and local number "1234567".
            contact.AddPhoneNumber(TestData.NewNumber("030 1234567", "30", "1234567"));
            DataRepository repository = RepositoryWithStoredContacts(contact);
            var lookup = new LookupInternalContacts(repository);

            // The five caller forms are: as typed, without the space, without the leading zero,
            // with +49 and with 0049; every one must match the same contact.
            foreach (string form in new[] { "030 1234567", "0301234567", "301234567", "+49301234567", "0049301234567" })
            {
                Call call = TestData.NewCall(form, DateTime.Now);
                // Passing the form as the message names the failing form if one does not match.
                Assert.True(lookup.ReverseLookup(call), form);
                Assert.Equal("Muster", call.ContactModel.LastName);
            }
        }

        [Fact]
        public void UnknownNumberLeavesTheCallsContactAsItWas()
        {
            DataRepository repository = RepositoryWithStoredContacts(TestData.NewContact("Max", "Muster", "30", "1234567"));
            var lookup = new LookupInternalContacts(repository);
            Call call = TestData.NewCall("0897654321", DateTime.Now);
            // Keep the call's contact object so the test can check that a failed lookup neither
            // replaces it nor tags it.
            Contact before = call.ContactModel;

            Assert.False(lookup.ReverseLookup(call));

            Assert.Same(before, call.ContactModel);
            Assert.Null(call.ContactModel.LookedUpBy);
        }

        [Fact]
        public void FirstStoredContactWithTheNumberWins()
        {
            // Both contacts have the same number, so only their stored order decides which one the
            // lookup picks.
            DataRepository repository = RepositoryWithStoredContacts(
                TestData.NewContact("Anna", "Erste", "30", "1234567"),
                TestData.NewContact("Berta", "Zweite", "30", "1234567"));
            Call call = TestData.NewCall("0301234567", DateTime.Now);

            new LookupInternalContacts(repository).ReverseLookup(call);

            Assert.Equal("Erste", call.ContactModel.LastName);
        }

        #endregion
    }
}
