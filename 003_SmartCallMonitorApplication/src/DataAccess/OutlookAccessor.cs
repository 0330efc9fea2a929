/*
 * Reads, creates, shows and deletes entries in the mail client's default contacts folder through
 * Office COM interop. GetContacts turns each contact item into a Contact model, copying only
 * non-empty phone, address and email fields, and saves any picture attachment as a file through
 * GetContactPicturePath. AddContact writes a model back, placing its first two numbers and its
 * primary address in both the home and business fields. Picture files follow the pattern
 * "Contact_<EntryID>.jpg", which lets CleanupContactPictures find and delete them later. The
 * instance methods all use the one Application object created in the constructor, while the
 * picture helpers are static and do not use it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using Exception = System.Exception;

namespace SmartCallMonitorApplication.DataAccess
{
    /// <summary>
    /// Wraps one Outlook Application instance and maps between its contact items and the program's
    /// Contact model.
    /// </summary>
    internal class OutlookAccessor
    {
        /// <summary>
        /// Set once in the constructor and used by every instance method to reach the MAPI
        /// namespace.
        /// </summary>
        private readonly Microsoft.Office.Interop.Outlook.Application m_App;

        public OutlookAccessor()
        {
            // Creating the Application object starts or attaches to the mail client.
            m_App = new Microsoft.Office.Interop.Outlook.Application();
        }

        /// <summary>
        /// Scans contacts in folder order and shows the first one whose last and first names
        /// contain the arguments as case-sensitive substrings, so "Ann" also matches "Joanna";
        /// returns false when nothing matches.
        /// </summary>
        private bool OpenContactInOutlook(string pFirstName, string pLastName)
        {
            var outlookItems =
                m_App.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderContacts)
                    .Items;
            // Items that are not contacts, such as distribution lists, are skipped.
            foreach (ContactItem contact in outlookItems.OfType<ContactItem>())
            {
                if (contact.LastName.Contains(pLastName)
                    && contact.FirstName.Contains(pFirstName))
                {
                    contact.Display();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new list on each call, one Contact per contact item, in the order the folder
        /// enumerates them.
        /// </summary>
        public List<Contact> GetContacts()
        {
            List<Contact> contacts = new List<Contact>();

            MAPIFolder contactFolder =
                m_App.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            Items outlookItems = contactFolder.Items;
            // Items that are not contacts, such as distribution lists, are skipped.
            foreach (ContactItem contact in outlookItems.OfType<ContactItem>())
            {
                var c = new Contact();
                c.FirstName = contact.FirstName;
                c.LastName = contact.LastName;
                c.CompanyName = contact.CompanyName;

                // Null or empty fields are skipped, so a contact with only a mobile number gets
                // exactly one PhoneNumber. The two home slots share the Home type and differ only
                // in DisplayName; the business slots work the same way.
                if (!string.IsNullOrEmpty(contact.HomeTelephoneNumber))
                    c.ContactData.PhoneNumbers.Add(new PhoneNumber
                    {
                        Number = contact.HomeTelephoneNumber,
                        Type = PhoneNumber.PhoneNumberType.Home,
                        DisplayName = "Phone number(Home)"
                    });
                if (!string.IsNullOrEmpty(contact.Home2TelephoneNumber))
                    c.ContactData.PhoneNumbers.Add(new PhoneNumber
                    {
                        Number = contact.Home2TelephoneNumber,
                        Type = PhoneNumber.PhoneNumberType.Home,
                        DisplayName = "Phone number(Home2)"
                    });

                if (!string.IsNullOrEmpty(contact.BusinessTelephoneNumber))
                    c.ContactData.PhoneNumbers.Add(new PhoneNumber
                    {
                        Number = contact.BusinessTelephoneNumber,
                        Type = PhoneNumber.PhoneNumberType.Business,
                        DisplayName = "Phone number(Business)"
                    });
                if (!string.IsNullOrEmpty(contact.Business2TelephoneNumber))
                    c.ContactData.PhoneNumbers.Add(new PhoneNumber
                    {
                        Number = contact.Business2TelephoneNumber,
                        Type = PhoneNumber.PhoneNumberType.Business,
                        DisplayName = "Phone number(Business2)",
                    });

                if (!string.IsNullOrEmpty(contact.MobileTelephoneNumber))
                    c.ContactData.PhoneNumbers.Add(new PhoneNumber
                    {
                        Number = contact.MobileTelephoneNumber,
                        Type = PhoneNumber.PhoneNumberType.Mobile,
                        DisplayName = "Phone number(Mobile)"
                    });

                // The combined HomeAddress text decides whether an entry is added, but only its
                // separate parts are copied. The country name string becomes a Country object.
                if (!string.IsNullOrEmpty(contact.HomeAddress))
                {
                    c.ContactData.Addresses.Add(new Address
                    {
                        Street = contact.HomeAddressStreet,
                        PostalCode = contact.HomeAddressPostalCode,
                        City = contact.HomeAddressCity,
                        Country = new Country(contact.HomeAddressCountry),
                        Type = AddressType.Home,
                        DisplayName = "Address(Home)"
                    });
                }

                if (!string.IsNullOrEmpty(contact.BusinessAddress))
                {
                    c.ContactData.Addresses.Add(new Address
                    {
                        Street = contact.BusinessAddressStreet,
                        PostalCode = contact.BusinessAddressPostalCode,
                        City = contact.BusinessAddressCity,
                        Country = new Country(contact.BusinessAddressCountry),
                        Type = AddressType.Business,
                        DisplayName = "Address(Business)"
                    });
                }

                // Up to three email slots are copied, in order, with no type attached.
                if (!string.IsNullOrEmpty(contact.Email1Address))
                    c.ContactData.EmailAddresses.Add(new Email
                    {
                        Address = contact.Email1Address
                    });
                if (!string.IsNullOrEmpty(contact.Email2Address))
                    c.ContactData.EmailAddresses.Add(new Email
                    {
                        Address = contact.Email2Address
                    });
                if (!string.IsNullOrEmpty(contact.Email3Address))
                    c.ContactData.EmailAddresses.Add(new Email
                    {
                        Address = contact.Email3Address
                    });

                // Saves the picture to the temp directory as a side effect; the path is an empty
                // string when the contact has no picture.
                c.Picture.SourcePath = GetContactPicturePath(contact);

                // CustomerID carries the model's Id; AddContact writes it back into the same
                // field.
                c.Id = contact.CustomerID;

                contacts.Add(c);
            }

            return contacts;
        }

        /// <summary>
        /// Only shows the contacts folder and creates no item; the user adds the contact by hand.
        /// </summary>
        public void OpenOutlookAddNewContact()
        {
            var contactFolder =
                m_App.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            contactFolder.Display();
        }

        /// <summary>
        /// Precondition: PrimaryAddressId must be a valid index into Addresses, otherwise indexing
        /// throws before Save. Returns true whenever it finishes.
        /// </summary>
        public bool AddContact(Contact pContact)
        {
            var myContactItem = (ContactItem)m_App.CreateItem(OlItemType.olContactItem);
            if (!string.IsNullOrEmpty(pContact.CompanyName))
                myContactItem.CompanyName = pContact.CompanyName;
            myContactItem.FirstName = pContact.FirstName;
            myContactItem.LastName = pContact.LastName;
            // Phone types in the model are ignored. With numbers ["111","222","333"], Business=111
            // and Business2=222, and below Home=111 and Home2=222; "333" is not stored.
            if (pContact.ContactData.PhoneNumbers.Count > 0)
                myContactItem.BusinessTelephoneNumber = pContact.ContactData.PhoneNumbers[0].Number;
            if (pContact.ContactData.PhoneNumbers.Count > 1)
                myContactItem.Business2TelephoneNumber = pContact.ContactData.PhoneNumbers[1].Number;
            // The primary address fills the business fields here and the home fields below, so
            // both come out the same.
            myContactItem.BusinessAddressStreet = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].Street;
            myContactItem.BusinessAddressPostalCode = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].PostalCode;
            myContactItem.BusinessAddressCountry = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].Country.Name;
            myContactItem.BusinessAddressCity = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].City;
            myContactItem.FirstName = pContact.FirstName;
            myContactItem.LastName = pContact.LastName;
            if (pContact.ContactData.PhoneNumbers.Count > 0)
                myContactItem.HomeTelephoneNumber = pContact.ContactData.PhoneNumbers[0].Number;
            if (pContact.ContactData.PhoneNumbers.Count > 1)
                myContactItem.Home2TelephoneNumber = pContact.ContactData.PhoneNumbers[1].Number;
            myContactItem.HomeAddressStreet = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].Street;
            myContactItem.HomeAddressPostalCode = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].PostalCode;
            myContactItem.HomeAddressCountry = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].Country.Name;
            myContactItem.HomeAddressCity = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId].City;
            // Emails beyond the third are dropped.
            if (pContact.ContactData.EmailAddresses.Count > 0)
                myContactItem.Email1Address = pContact.ContactData.EmailAddresses[0].Address;
            if (pContact.ContactData.EmailAddresses.Count > 1)
                myContactItem.Email2Address = pContact.ContactData.EmailAddresses[1].Address;
            if (pContact.ContactData.EmailAddresses.Count > 2)
                myContactItem.Email3Address = pContact.ContactData.EmailAddresses[2].Address;

            myContactItem.CustomerID = pContact.Id;

            // Saved before it is shown. Display(true) opens the item modally, so this call blocks
            // until the user closes the window.
            myContactItem.Save();

            myContactItem.Display(true);
            return true;
        }

        /// <summary>
        /// Matches exact last and first names and deletes only the first item Find returns, so any
        /// duplicates stay. A match that is not a ContactItem becomes null through the cast and is
        /// left alone.
        /// </summary>
        public void DeleteContact(string pLastName, string pFirstName)
        {
            ContactItem item = m_App.GetNamespace("MAPI")
                .GetDefaultFolder(OlDefaultFolders.olFolderContacts)
                .Items.Find(
                    string.Format(CultureInfo.InvariantCulture.NumberFormat,
                        "[LastName]='{0}' AND [FirstName]='{1}'",
                        EscapeFilterValue(pLastName), EscapeFilterValue(pFirstName))) as ContactItem;
            if (item != null)
                item.Delete();
        }

        /// <summary>
        /// Doubles single quotes so a value cannot end the quoted filter literal: "O'Brien" becomes
        /// "O''Brien". Null stays null and formats as an empty string.
        /// </summary>
        private static string EscapeFilterValue(string pValue)
        {
            return pValue == null ? null : pValue.Replace("'", "''");
        }

        /// <summary>
        /// Uses the user's temp directory, the same place the parameterless CleanupContactPictures
        /// searches.
        /// </summary>
        public static string GetContactPicturePath(ContactItem pContact)
        {
            return GetContactPicturePath(pContact, Path.GetTempPath());
        }

        /// <summary>
        /// Path.GetDirectoryName drops the last path segment, so pPath must end with a separator:
        /// "C:\Temp\" gives "C:\Temp\Contact_&lt;EntryID&gt;.jpg". An existing file is reused
        /// rather than overwritten, so a changed picture keeps its old file until cleanup. If more
        /// than one attachment matches, the path from the last one is returned. An invalid or
        /// too-long path yields an empty string.
        /// </summary>
        public static string GetContactPicturePath(ContactItem pContact, string pPath)
        {
            string s = "";
            foreach (Attachment attachment in pContact.Attachments)
            {
                if (attachment.DisplayName == "ContactPicture.jpg")
                    try
                    {
                        s = Path.GetDirectoryName(pPath) + "\\Contact_" + pContact.EntryID +
                            ".jpg";
                        if (!File.Exists(s))
                            attachment.SaveAsFile(s);
                    }
                    catch (ArgumentException)
                    {
                        s = "";
                    }
                    catch (PathTooLongException)
                    {
                        s = "";
                    }
            }
            return s;
        }

        public static void CleanupContactPictures()
        {
            CleanupContactPictures(Path.GetTempPath());
        }

        /// <summary>
        /// Deletes every file that fits the naming pattern used by GetContactPicturePath in the
        /// given directory.
        /// </summary>
        public static void CleanupContactPictures(string pPath)
        {
            string[] strArray = Directory.GetFiles(pPath, "Contact_*.jpg");
            int index = 0;
            while (index < strArray.Length)
            {
                string path = strArray[index];
                // Each failure is swallowed on its own, so a locked or vanished file does not stop
                // the rest from being deleted.
                try
                {
                    File.Delete(path);
                }
                catch (ArgumentException)
                {
                }
                catch (DirectoryNotFoundException)
                {
                }
                catch (IOException)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                // Advances even after a failed delete, so the loop always ends after
                // strArray.Length steps.
                ++index;
            }
        }
    }
}
