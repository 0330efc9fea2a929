using System;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using Xunit;
using GoogleContact = Google.Contacts.Contact;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The sign-in and contact loading that the lookup in Google contacts rests on, through the GData
    /// stand-in. (Under Mono a contact with a phone number is dropped while loading, because the
    /// number parser cannot load CallMonitorManager, so the lookup itself is not tested here.)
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

        #endregion
    }
}
