/*
 * Keeps a process-wide, in-memory list of contacts imported from a Google Contacts account, plus a
 * status value that raises an event on every change. Callers build an authorization URL and
 * exchange an access code through TestConnection. They then call Init or InitAsync, which clears
 * the list and loads every feed entry through LoadContacts, converting each one to the
 * application's contact model and optionally saving those with phone numbers to the
 * DataRepository. Later, UpdateContact and AddIfNotExists run on the synchronization context
 * captured when the class was first used, replacing or appending a contact matched by phone
 * number. Lookup and removal search the same list by exact number string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Internal;
using Google.Contacts;
using Google.GData.Client;
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using Contact = Google.Contacts.Contact;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class GoogleHelper
    {
        /// <summary>
        /// Key for the AES extension methods; EncryptPassword and DecryptPassword share it, so a
        /// stored value only decrypts with the same key it was encrypted with.
        /// </summary>
        private static readonly string cPasswordKey = "<password-key>";
        /// <summary>
        /// Application name sent with every RequestSettings built in TestConnection and
        /// LoadContacts.
        /// </summary>
        private static readonly string cAppName = "SmartCallMonitor";
        /// <summary>
        /// Set by Init once LoadContacts has run with non-null parameters, whether or not loading
        /// succeeded; nothing here resets it.
        /// </summary>
        public static bool Initialized;
        /// <summary>
        /// Captured by the static initializer, so it is the context of whichever thread first
        /// touches the class, or null if that thread had none. UpdateContact and AddIfNotExists
        /// call Send on it, so that first use must come from a thread with a context, such as the
        /// UI thread.
        /// </summary>
        private static readonly SynchronizationContext cInitialContext = SynchronizationContext.Current;

        /// <summary>
        /// Unauthorized after a failed token exchange or rejected credentials, Parsing while
        /// loading, Parsed after a successful load, AuthorizedNotParsed when loading fails for any
        /// other reason.
        /// </summary>
        public enum GoogleStatus
        {
            Unauthorized,
            AuthorizedNotParsed,
            Parsing,
            Parsed
        }

        private static GoogleStatus m_CurrentStatus;
        public static GoogleStatus CurrentStatus
        {
            get { return m_CurrentStatus; }
            // Raises StatusChanged on every assignment, even when the value is unchanged, and on
            // the assigning thread, which is a thread-pool thread when InitAsync is used.
            set
            {
                m_CurrentStatus = value;
                if( StatusChanged != null )
                {
                    StatusChanged();
                }
            }
        }

        public static event Action StatusChanged;

        /// <summary>
        /// Must be set before LoadContacts runs with pAddToInternalContacts true, because it is
        /// used there to save contacts.
        /// </summary>
        public static DataAccess.DataRepository DataRepository { get; set; }

        /// <summary>
        /// Null or empty input returns an empty string without encrypting, so an empty password
        /// stays empty through DecryptPassword as well.
        /// </summary>
        public static string EncryptPassword(string pPassword)
        {
            if( String.IsNullOrEmpty(pPassword) )
            {
                return String.Empty;
            }
            return pPassword.EncryptAES(cPasswordKey);

        }

        public static string DecryptPassword(string pPassword)
        {
            if( String.IsNullOrEmpty(pPassword) )
            {
                return String.Empty;
            }

            return pPassword.DecryptAES(cPasswordKey);
        }

        /// <summary>
        /// Init returns at once while this is true; Init and LoadContacts both clear it when
        /// loading ends.
        /// </summary>
        public static bool Parsing { get; set; }

        public static string GetAuthorizationUrl(OAuth2Parameters pParameters)
        {
            return OAuthUtil.CreateOAuth2AuthorizationUrl(pParameters);
        }

        /// <summary>
        /// OAuthUtil.GetAccessToken stores the tokens into the same pParameters object, and
        /// fetching the contacts feed once proves the token works. On success that same object is
        /// returned. On any exception the result is null, pError holds the message and the status
        /// becomes Unauthorized.
        /// </summary>
        public static OAuth2Parameters TestConnection(string pAccessCode, OAuth2Parameters pParameters, out string pError)
        {
            pError = String.Empty;
            try
            {
                pParameters.AccessCode = pAccessCode;
                OAuthUtil.GetAccessToken(pParameters);
                var settings = new RequestSettings(cAppName, pParameters);
                var request = new ContactsRequest(settings);

                Feed<Contact> f = request.GetContacts();
                var nameString = String.Empty;
                foreach( var contact in f.Entries )
                {
                    nameString = contact.Name.FullName;
                }
                return pParameters;
            }
            catch( Exception e )
            {
                pError = e.Message;
                DebugHelper.WriteLine(e);
                CurrentStatus = GoogleStatus.Unauthorized;
            }
            return null;
        }

        /// <summary>
        /// Runs Init on a thread-pool thread, so StatusChanged handlers fire off the UI thread.
        /// </summary>
        public static Task InitAsync(OAuth2Parameters pParams,bool pAddToInternalContacts)
        {
            return Task.Run(()=>
                Init(pParams,pAddToInternalContacts)
            );
        }

        /// <summary>
        /// Status is set to Parsing before the null check, so null parameters raise two
        /// StatusChanged events: Parsing, then Unauthorized.
        /// </summary>
        public static void Init(OAuth2Parameters pParameters,bool pAddToInternalContacts)
        {
            if( Parsing ) return;
            CurrentStatus = GoogleStatus.Parsing;
            Parsing = true;
            if (m_Contacts == null)
                m_Contacts = new List<Models.Contact>();
            if( pParameters != null )
            {
                LoadContacts(pParameters, pAddToInternalContacts);
                Initialized = true;
            }else
            {
                CurrentStatus = GoogleStatus.Unauthorized;
            }
            Parsing = false;
        }

        #region Contacts
        ///<summary>
        /// LoadContacts
        /// </summary>
        /// <returns>Returns false if connection could not be established</returns>
        public static bool LoadContacts( OAuth2Parameters pParameters,bool pAddToInternalContacts)
        {
            // The list is cleared before the request is made, so a failed load leaves it empty
            // rather than holding the previous contacts.
            lock (Contacts)
            {
                Contacts.Clear();
            }
            CurrentStatus = GoogleStatus.Parsing;
            try
            {
                var settings = new RequestSettings(cAppName, pParameters);
                var request = new ContactsRequest(settings);
                Feed<Contact> f = request.GetContacts();
                // With AutoPaging, enumerating Entries fetches further pages as needed, so every
                // contact is imported, not just the first page.
                f.AutoPaging = true;
                IEnumerable<Contact> entries = f.Entries;
                var i = 0;
                foreach( Contact c in entries )
                {
                    // Each entry has its own try, so a malformed contact is logged and skipped
                    // while the rest continue; i counts only the contacts that converted.
                    try
                    {
                        var contact = new Models.Contact();
                        contact.FirstName = c.Name.GivenName;
                        contact.LastName = c.Name.FamilyName;
                        // Only the first postal address and the first email address are copied.
                        if( c.PostalAddresses.Count > 0 )
                        {
                            var address = new Models.ContactData.Address();
                            address.City = c.PostalAddresses[0].City;
                            address.Street = c.PostalAddresses[0].FormattedAddress;
                            address.Country.Name = c.PostalAddresses[0].Country;
                            address.PostalCode = c.PostalAddresses[0].Postcode;
                            contact.ContactData.AddPostalAddress(address);
                        }
                        contact.LookedUpBy = "GoogleContacts";

                        if( c.Emails.Count > 0 )
                        {
                            var email = new Email();
                            email.Address = c.Emails[0].Address;
                            contact.ContactData.EmailAddresses.Add(email);
                        }
                        var hasNumber = false;
                        foreach( Google.GData.Extensions.PhoneNumber number in c.Phonenumbers )
                        {

                            // Spaces, slashes and hyphens are stripped, so "+49 30/123-456"
                            // becomes "+4930123456". A number that is empty after stripping is
                            // ignored.
                            string s = number.Value;
                            s = s.Replace(" ", String.Empty);
                            s = s.Replace("/", String.Empty);
                            s = s.Replace("-", String.Empty);
                            if( !String.IsNullOrEmpty(s) )
                            {
                                var phoneNumber = new Models.ContactData.PhoneNumber { Number = s };
                                // The number is passed through the shared TapiNumberParser
                                // instance before it is attached to the contact.
                                CallMonitorControl.CallPluginNumberParser.TapiNumberParser.Instance.ParseNumber(phoneNumber);
                                contact.AddPhoneNumber(phoneNumber);
                                hasNumber = true;
                            }
                        }
                        contact.IsGoogleContact = true;
                        // Only contacts with at least one usable number are saved. The save is not
                        // awaited, so loading continues without waiting for it.
                        if (pAddToInternalContacts && hasNumber)
                        {
                            DataRepository.AddContactAsync(contact);
                        }
                        // Contacts without numbers are still added to the in-memory list.
                        lock (Contacts)
                        {
                            Contacts.Add(contact);
                        }
                        i++;
                    }
                    catch( Exception e )
                    {
                        DebugHelper.WriteLine(e);
                    }
                }
                DebugHelper.WriteLine("IMPORTED CONTACTS FROM GOOGLE: " + i);
                Parsing = false;
                CurrentStatus = GoogleStatus.Parsed;
                return true;
            }
            catch (Exception e)
            {
                // Rejected credentials mark the account Unauthorized. Any other failure leaves it
                // AuthorizedNotParsed, which distinguishes a load error from an authorization
                // problem.
                if (e is InvalidCredentialsException)
                {
                    CurrentStatus = GoogleStatus.Unauthorized;
                    DebugHelper.WriteLine("Error connecting Google account: InvalidCredentialsException");
                }else
                {
                    CurrentStatus = GoogleStatus.AuthorizedNotParsed;
                }
                DebugHelper.WriteLine(e);
                Parsing = false;
            }
            return false;
        }

        private static List<Models.Contact> m_Contacts;
        /// <summary>
        /// The getter creates the list lazily. Assigning null is allowed, and the next get replaces
        /// it with a new empty list.
        /// </summary>
        public static List<Models.Contact> Contacts
        {
            get
            {
                if (m_Contacts == null)
                    m_Contacts = new List<Models.Contact>();
                return m_Contacts;
            }
            set { m_Contacts = value; }
        }

        public static void UpdateContact(Models.Contact pContact)
        {
            // Send blocks the caller until UpdateContactSync has finished on the captured context.
            cInitialContext.Send((param0) => UpdateContactSync(pContact), null);

        }

        /// <summary>
        /// The first list contact sharing any exact number string with pContact is replaced in
        /// place; otherwise pContact is appended. For example, with [A{111}, B{222,333}], a
        /// pContact with {333} replaces B at index 1. A pContact with no numbers never matches, so
        /// it is always appended. Exceptions are caught and discarded.
        /// </summary>
        public static void UpdateContactSync(Models.Contact pContact)
        {
            try
            {
                lock (Contacts)
                {
                    if (Contacts.Count == 0)
                    {
                        Contacts.Add(pContact);
                    }
                    else
                    {
                        int i = 0;
                        Models.Contact itemFromList = null;

                        bool number_found = false;

                        for (i = 0; i < Contacts.Count; i++)
                        {
                            itemFromList = Contacts[i];

                            foreach (PhoneNumber number in itemFromList.ContactData.PhoneNumbers)
                            {
                                foreach (PhoneNumber number2 in pContact.ContactData.PhoneNumbers)
                                {
                                    if( number.Number == number2.Number)
                                    {
                                        number_found = true;
                                        itemFromList = pContact;
                                        break;
                                    }
                                }
                                if( number_found ) break;
                            }
                            if( number_found ) break;
                        }
                        // i still holds the matched index, because the outer loop breaks before
                        // incrementing.
                        if( number_found )
                        {
                            Contacts[i] = pContact;
                        }
                        else
                            Contacts.Add(pContact);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Blocks until AddIfNotExistsSync has run on the captured context. A match replaces the
        /// existing entry, exactly as UpdateContact does; the only difference is that exceptions
        /// are logged.
        /// </summary>
        public static void AddIfNotExists(Models.Contact pContact)
        {
            cInitialContext.Send((param0) => AddIfNotExistsSync(pContact), null);
        }

        public static void AddIfNotExistsSync(Models.Contact pContact)
        {
            try
            {
                lock (Contacts)
                {
                    if (Contacts.Count == 0)
                    {
                        Contacts.Add(pContact);
                    }
                    else
                    {
                        int i = 0;
                        Models.Contact itemFromList = null;
                        bool number_found = false;
                        for (i = 0; i < Contacts.Count; i++)
                        {
                            itemFromList = Contacts[i];

                            foreach (PhoneNumber number in itemFromList.ContactData.PhoneNumbers)
                            {
                                foreach (PhoneNumber number2 in pContact.ContactData.PhoneNumbers)
                                {
                                    if (number.Number == number2.Number)
                                    {
                                        number_found = true;
                                        itemFromList = pContact;
                                        break;
                                    }
                                }
                                if (number_found) break;
                            }
                            if (number_found) break;
                        }
                        if (number_found)
                        {
                            Contacts[i] = pContact;
                        }
                        else
                        {
                            Contacts.Add(pContact);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugHelper.WriteLine(e);
            }
        }

        /// <summary>
        /// Removes only the first contact holding an exact string match. Stored numbers are in
        /// stripped and parsed form, so pNumber must match that form.
        /// </summary>
        public static void RemoveContactByNumber(string pNumber)
        {
            for( int i = 0; i < Contacts.Count; i++ )
            {
                bool removeContact = false;
                foreach( PhoneNumber number in Contacts[i].ContactData.PhoneNumbers )
                {
                    if( number.Number == pNumber )
                    {
                        removeContact = true;
                        break;
                    }
                }
                if( removeContact )
                {
                    Contacts.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Pairs each contact with each of its numbers and returns the first contact, in list
        /// order, with an exact match, or null if none matches.
        /// </summary>
        public static Models.Contact GetContactByNumber(string pNumber)
        {
            return Contacts.SelectMany(contact => contact.ContactData.PhoneNumbers, (contact, number) => new { contact, number }).Where(a => a.number.Number==pNumber).Select(a => a.contact).FirstOrDefault();
        }
        #endregion
    }
}
