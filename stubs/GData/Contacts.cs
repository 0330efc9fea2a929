// Stand-in for the Google GData .NET client, namespaces Google.Contacts, Google.GData.Contacts and
// Google.GData.Extensions (contacts request, contact entries and their parts). No network: the contacts come from the
// stand-in's own store (ContactsStore), which a caller (a test) fills.

using System;
using System.Collections.Generic;
using System.Linq;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;

namespace Google.GData.Contacts
{
    /// <summary>
    /// The stand-in's own store of the contacts account: the access codes it accepts and the contacts it holds.
    /// </summary>
    public static class ContactsStore
    {
        internal const string AccessTokenPrefix = "access-";
        internal const string RefreshTokenPrefix = "refresh-";

        private static readonly object m_Lock = new object();
        private static readonly HashSet<string> m_AccessCodes = new HashSet<string>();
        private static readonly List<Google.Contacts.Contact> m_Contacts = new List<Google.Contacts.Contact>();

        /// <summary>
        /// Accepts the access code from now on; tokens given for it open the account.
        /// </summary>
        public static void AddAccessCode(string pAccessCode)
        {
            lock (m_Lock)
            {
                m_AccessCodes.Add(pAccessCode);
            }
        }

        /// <summary>
        /// Adds a contact to the account.
        /// </summary>
        public static void AddContact(Google.Contacts.Contact pContact)
        {
            lock (m_Lock)
            {
                m_Contacts.Add(pContact);
            }
        }

        /// <summary>
        /// Removes every access code and contact.
        /// </summary>
        public static void Clear()
        {
            lock (m_Lock)
            {
                m_AccessCodes.Clear();
                m_Contacts.Clear();
            }
        }

        internal static bool AcceptsAccessCode(string pAccessCode)
        {
            lock (m_Lock)
            {
                return m_AccessCodes.Contains(pAccessCode);
            }
        }

        /// <summary>
        /// The contacts, for an access token given for an accepted code; an InvalidCredentialsException otherwise.
        /// </summary>
        internal static List<Google.Contacts.Contact> GetContacts(string pAccessToken)
        {
            if (pAccessToken == null || !pAccessToken.StartsWith(AccessTokenPrefix)
                || !AcceptsAccessCode(pAccessToken.Substring(AccessTokenPrefix.Length)))
            {
                throw new InvalidCredentialsException("Invalid access token.");
            }
            lock (m_Lock)
            {
                return m_Contacts.ToList();
            }
        }
    }
}

namespace Google.Contacts
{
    /// <summary>
    /// Requests to the contacts account.
    /// </summary>
    public class ContactsRequest
    {
        private readonly RequestSettings m_Settings;

        /// <summary>
        /// Creates a request with the settings' sign-in.
        /// </summary>
        public ContactsRequest(RequestSettings pSettings)
        {
            m_Settings = pSettings;
        }

        /// <summary>
        /// The contacts of the account; an InvalidCredentialsException when the access token is not valid.
        /// </summary>
        public Feed<Contact> GetContacts()
        {
            return new Feed<Contact>(ContactsStore.GetContacts(m_Settings.OAuth2Parameters.AccessToken));
        }
    }

    /// <summary>
    /// A contact of the account.
    /// </summary>
    public class Contact
    {
        /// <summary>
        /// Creates an empty contact.
        /// </summary>
        public Contact()
        {
            Name = new Name();
            PostalAddresses = new List<StructuredPostalAddress>();
            Emails = new List<EMail>();
            Phonenumbers = new List<PhoneNumber>();
        }

        /// <summary>The contact's name.</summary>
        public Name Name { get; set; }

        /// <summary>The contact's postal addresses.</summary>
        public List<StructuredPostalAddress> PostalAddresses { get; private set; }

        /// <summary>The contact's e-mail addresses.</summary>
        public List<EMail> Emails { get; private set; }

        /// <summary>The contact's phone numbers.</summary>
        public List<PhoneNumber> Phonenumbers { get; private set; }
    }
}

namespace Google.GData.Extensions
{
    /// <summary>
    /// The name of a contact.
    /// </summary>
    public class Name
    {
        /// <summary>The full name.</summary>
        public string FullName { get; set; }

        /// <summary>The given name.</summary>
        public string GivenName { get; set; }

        /// <summary>The family name.</summary>
        public string FamilyName { get; set; }
    }

    /// <summary>
    /// A postal address of a contact.
    /// </summary>
    public class StructuredPostalAddress
    {
        /// <summary>The city.</summary>
        public string City { get; set; }

        /// <summary>The whole address as one text.</summary>
        public string FormattedAddress { get; set; }

        /// <summary>The country.</summary>
        public string Country { get; set; }

        /// <summary>The postal code.</summary>
        public string Postcode { get; set; }
    }

    /// <summary>
    /// An e-mail address of a contact.
    /// </summary>
    public class EMail
    {
        /// <summary>The address.</summary>
        public string Address { get; set; }
    }

    /// <summary>
    /// A phone number of a contact.
    /// </summary>
    public class PhoneNumber
    {
        /// <summary>The number as entered.</summary>
        public string Value { get; set; }
    }
}
