using System;
using System.Linq;
using CallMonitorControl.CallPluginLookup;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Models;
using Xunit;
using GoogleContact = Google.Contacts.Contact;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The lookup in Google contacts: the account's contacts are loaded through the GData stand-in
    /// and a caller is matched to one of them by number.
    /// </summary>
    public class GoogleContactsLookupTests : IDisposable
    {
        #region Fields

        private const string cAccessCode = "4/test-access-code";

        #endregion

        #region Set-up

        public GoogleContactsLookupTests()
        {
            ProgramEnvironment.Prepare();
            ContactsStore.Clear();
            ContactsStore.AddAccessCode(cAccessCode);

            var contact = new GoogleContact { Name = new Name { FullName = "Anna Beispiel", GivenName = "Anna", FamilyName = "Beispiel" } };
            contact.PostalAddresses.Add(new StructuredPostalAddress { FormattedAddress = "Am Beispielweg 12", Postcode = "80331", City = "München", Country = "Deutschland" });
            contact.Emails.Add(new EMail { Address = "anna@beispiel.example" });
            contact.Phonenumbers.Add(new PhoneNumber { Value = "+49 89/765-4321" });
            ContactsStore.AddContact(contact);

            GoogleHelper.Initialized = false;
            GoogleHelper.Parsing = false;
            GoogleHelper.Contacts.Clear();
        }

        public void Dispose()
        {
            ContactsStore.Clear();
            GoogleHelper.Initialized = false;
            GoogleHelper.Parsing = false;
            GoogleHelper.Contacts.Clear();
        }

        /// <summary>
        /// The sign-in parameters as the Google settings page builds them, authorized with the code
        /// the user pasted (GoogleHelper.TestConnection).
        /// </summary>
        private static OAuth2Parameters Authorize(string pAccessCode)
        {
            var parameters = new OAuth2Parameters
            {
                ClientId = "<GOOGLE_CLIENT_ID>",
                ClientSecret = "<GOOGLE_CLIENT_SECRET>",
                RedirectUri = "urn:ietf:wg:oauth:2.0:oob",
                Scope = "https://www.google.com/m8/feeds/"
            };
            string error;
            return GoogleHelper.TestConnection(pAccessCode, parameters, out error);
        }

        private static Call IncomingCall(string pNumber)
        {
            var call = new Call();
            call.CallInfo.CalledNumber = pNumber;
            return call;
        }

        #endregion

        #region Job

        [Fact]
        public void CallerWithTheNumberOfALoadedGoogleContactGetsItsNameAddressAndMail()
        {
            OAuth2Parameters parameters = Authorize(cAccessCode);
            GoogleHelper.Init(parameters, false);
            var lookup = new LookupGoogleContacts { Active = true, Enabled = true, Priority = 5 };
            Call call = IncomingCall("+49897654321");

            Assert.True(lookup.ReverseLookup(call));

            Assert.Equal(GoogleHelper.GoogleStatus.Parsed, GoogleHelper.CurrentStatus);
            Assert.Equal("Anna", call.ContactModel.FirstName);
            Assert.Equal("80331", call.ContactModel.ContactData.Addresses.Single().PostalCode);
            Assert.Equal("anna@beispiel.example", call.ContactModel.ContactData.EmailAddresses.Single().Address);
            Assert.Equal(typeof(LookupGoogleContacts).FullName, call.ContactModel.LookedUpBy);
        }

        #endregion

        #region Rules

        [Fact]
        public void RejectedAccessCodeGivesNoParametersAndSetsTheStatusToUnauthorized()
        {
            Assert.Null(Authorize("4/unknown-code"));
            Assert.Equal(GoogleHelper.GoogleStatus.Unauthorized, GoogleHelper.CurrentStatus);
        }

        [Fact]
        public void TokensThatNoLongerOpenTheAccountLeaveNoContactsAndStatusUnauthorized()
        {
            OAuth2Parameters parameters = Authorize(cAccessCode);
            ContactsStore.Clear();

            GoogleHelper.Init(parameters, false);

            Assert.Empty(GoogleHelper.Contacts);
            Assert.Equal(GoogleHelper.GoogleStatus.Unauthorized, GoogleHelper.CurrentStatus);
            Assert.True(GoogleHelper.Initialized);
        }

        [Fact]
        public void NothingIsFoundBeforeTheContactsAreLoadedOrWhileTheyAreBeingLoaded()
        {
            var lookup = new LookupGoogleContacts();
            Assert.False(lookup.ReverseLookup(IncomingCall("+49897654321")));

            GoogleHelper.Init(Authorize(cAccessCode), false);
            GoogleHelper.Parsing = true;
            Call duringLoad = IncomingCall("+49897654321");

            Assert.False(lookup.ReverseLookup(duringLoad));
            Assert.Null(duringLoad.ContactModel.FirstName);
        }

        [Fact]
        public void NumberIsMatchedOnlyAsTheAccountWritesIt()
        {
            GoogleHelper.Init(Authorize(cAccessCode), false);
            var lookup = new LookupGoogleContacts();

            Assert.False(lookup.ReverseLookup(IncomingCall("0897654321")));
        }

        #endregion
    }
}
