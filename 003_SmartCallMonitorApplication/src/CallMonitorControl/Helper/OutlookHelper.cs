using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Jam.TemplateEngine;
using Redemption;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    /// <summary>
    /// The one gateway to Outlook (items, folders) and Redemption (MAPI session, contact folders).
    /// It keeps the Outlook contacts in a cache for lookups and imports. Where Outlook cannot be
    /// started, IsAvailable stays false, the cache stays empty and the actions do nothing.
    /// The contact folders read are watched: a change in one of them reads the contacts again.
    /// </summary>
    public class OutlookHelper
    {
        #region Constants

        /// <summary>
        /// Outlook's item type of contact folders (olContactItem).
        /// </summary>
        private const int cContactItemType = 2;

        #endregion

        #region Fields

        private static readonly OutlookHelper m_Instance = new OutlookHelper();
        private static readonly object m_LockObject = new object();
        private static Outlook._Application m_Application;
        private static RDOSession m_Session;
        private static List<Contact> m_OutlookContacts = new List<Contact>();
        private static bool m_SearchAllFolders = true;
        private static OutlookItemReference m_ContactFolder;
        private static readonly ManualResetEvent m_Connected = new ManualResetEvent(true);
        private static readonly IRDOFolderEvents_OnModifiedEventHandler m_FolderModifiedHandler = OnContactFolderModified;
        private static readonly IRDOItemsEvents_ItemChangeEventHandler m_ItemChangeHandler = OnContactItemChange;
        private static readonly List<object> m_WatchedFolders = new List<object>();
        private static readonly List<object> m_WatchedItems = new List<object>();

        #endregion

        #region Construction

        /// <summary>
        /// Only the singleton instance exists.
        /// </summary>
        private OutlookHelper()
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Fired when the Outlook contacts have been read into <see cref="OutlookContacts"/>.
        /// </summary>
        public event Action OutlookParsed;

        /// <summary>
        /// Fired when reading the Outlook contacts begins.
        /// </summary>
        public event Action OutlookParsingStart;

        /// <summary>
        /// Fired when the connection to Outlook was tried; the argument tells whether it succeeded.
        /// </summary>
        public event Action<bool> OutlookInitialized;

        #endregion

        #region Instance properties

        /// <summary>
        /// Gets the single instance, which holds the events and the action templates.
        /// </summary>
        public static OutlookHelper Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Gets or sets the subject template of journal entries made from the ribbon.
        /// </summary>
        public string JournalSubjectTemplate { get; set; }

        /// <summary>
        /// Gets or sets the body template of journal entries made from the ribbon.
        /// </summary>
        public string JournalBodyTemplate { get; set; }

        /// <summary>
        /// Gets or sets the group (entry type) template of journal entries made from the ribbon.
        /// </summary>
        public string JournalGroupTemplate { get; set; }

        /// <summary>
        /// Gets or sets the subject template of mails made from the ribbon.
        /// </summary>
        public string MailSubjectTemplate { get; set; }

        /// <summary>
        /// Gets or sets the body template of mails made from the ribbon.
        /// </summary>
        public string MailBodyTemplate { get; set; }

        /// <summary>
        /// Gets or sets the recipient template of mails made from the ribbon.
        /// </summary>
        public string MailRecipientTemplate { get; set; }

        /// <summary>
        /// Gets or sets the title template of tasks made from the ribbon.
        /// </summary>
        public string TaskTitleTemplate { get; set; }

        /// <summary>
        /// Gets or sets the content template of tasks made from the ribbon.
        /// </summary>
        public string TaskContentTemplate { get; set; }

        /// <summary>
        /// Gets or sets whether tasks made from the ribbon get a reminder.
        /// </summary>
        public bool IsTaskReminderSet { get; set; }

        #endregion

        #region Static properties

        /// <summary>
        /// Gets whether Outlook and the Redemption session could be started.
        /// </summary>
        public static bool IsAvailable { get; private set; }

        /// <summary>
        /// Gets whether the connection to Outlook is being made.
        /// </summary>
        public static bool Initializing { get; private set; }

        /// <summary>
        /// Gets whether the Outlook contacts are being read.
        /// </summary>
        public static bool Parsing { get; private set; }

        /// <summary>
        /// Gets whether the Outlook contacts have been read completely.
        /// </summary>
        public static bool ParsingFinished { get; private set; }

        /// <summary>
        /// Gets or sets whether the last reading of the contacts was caused by a change of Outlook
        /// items; the main window resets it after importing.
        /// </summary>
        public static bool ItemsChangeTriggered { get; set; }

        /// <summary>
        /// Gets the Outlook contacts read last; each has its OutlookContactReference set.
        /// </summary>
        public static List<Contact> OutlookContacts
        {
            get { return m_OutlookContacts; }
        }

        /// <summary>
        /// Gets the Redemption session, or null while Outlook is not available. While the
        /// background init connects (the stored settings are applied at start meanwhile), it waits.
        /// </summary>
        public static RDOSession Session
        {
            get
            {
                m_Connected.WaitOne();
                return m_Session;
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// Connects to Outlook and Redemption and reads the contacts of all contact folders or of
        /// the given folder.
        /// </summary>
        /// <param name="pSearchAllFolders">True to read all contact folders.</param>
        /// <param name="pFolder">The contact folder to read when not all folders are read.</param>
        public static void Init(bool pSearchAllFolders, OutlookItemReference pFolder)
        {
            lock (m_LockObject)
            {
                m_SearchAllFolders = pSearchAllFolders;
                m_ContactFolder = pFolder;

                Initializing = true;
                try
                {
                    Type applicationType = Type.GetTypeFromProgID("Outlook.Application", false);
                    Type sessionType = Type.GetTypeFromProgID("Redemption.RDOSession", false);
                    if (applicationType != null && sessionType != null)
                    {
                        m_Application = (Outlook._Application)Activator.CreateInstance(applicationType);
                        m_Session = (RDOSession)Activator.CreateInstance(sessionType);
                        m_Session.Logon();
                        IsAvailable = m_Session.LoggedOn;
                    }
                    else
                    {
                        DebugHelper.WriteLine("Outlook or Redemption is not installed.");
                        IsAvailable = false;
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex);
                    IsAvailable = false;
                }
                Initializing = false;
                m_Connected.Set();
            }

            Instance.OnOutlookInitialized(IsAvailable);

            if (IsAvailable)
            {
                ParseContacts();
            }
        }

        /// <summary>
        /// Runs <see cref="Init"/> in the background.
        /// </summary>
        /// <param name="pSearchAllFolders">True to read all contact folders.</param>
        /// <param name="pFolder">The contact folder to read when not all folders are read.</param>
        /// <returns>The running init.</returns>
        public static Task InitAsync(bool pSearchAllFolders, OutlookItemReference pFolder)
        {
            // Session and Reinit wait from now until the init has connected.
            m_Connected.Reset();
            return Task.Run(() => Init(pSearchAllFolders, pFolder));
        }

        /// <summary>
        /// Reads the contacts again after the contact folder setting changed.
        /// </summary>
        /// <param name="pSearchAllFolders">True to read all contact folders.</param>
        /// <param name="pFolder">The contact folder to read when not all folders are read.</param>
        /// <param name="pWait">True to wait until the contacts are read, false to read them in the background.</param>
        public static void Reinit(bool pSearchAllFolders, OutlookItemReference pFolder, bool pWait)
        {
            // A Reinit during the background init sets its folder choice after the init's own,
            // so the choice of the last Reinit stands.
            m_Connected.WaitOne();
            m_SearchAllFolders = pSearchAllFolders;
            m_ContactFolder = pFolder;

            if (!IsAvailable)
            {
                return;
            }

            if (pWait)
            {
                ParseContacts();
            }
            else
            {
                Task.Run(() => ParseContacts());
            }
        }

        #endregion

        #region Contacts

        /// <summary>
        /// Reads the contacts of the chosen folders into <see cref="OutlookContacts"/>; with all
        /// folders chosen, those of the contact folders of every store. The folders read before are
        /// no longer watched, the folders read now are.
        /// </summary>
        private static void ParseContacts()
        {
            lock (m_LockObject)
            {
                Parsing = true;
                ParsingFinished = false;
                Instance.OnOutlookParsingStart();

                var contacts = new List<Contact>();
                try
                {
                    UnwatchContactFolders();
                    if (m_SearchAllFolders)
                    {
                        foreach (dynamic store in (dynamic)m_Session.Stores)
                        {
                            ReadContactSubfolders(store.IPMRootFolder, contacts);
                        }
                    }
                    else if (m_ContactFolder == null || String.IsNullOrEmpty(m_ContactFolder.EntryID))
                    {
                        ReadContactFolder(m_Session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts), true, contacts);
                    }
                    else
                    {
                        ReadContactFolder(m_Session.GetFolderFromID(m_ContactFolder.EntryID, m_ContactFolder.StoreID), false, contacts);
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex);
                }

                m_OutlookContacts = contacts;
                Parsing = false;
                ParsingFinished = true;
            }

            Instance.OnOutlookParsed();
        }

        /// <summary>
        /// Adds the contacts of a folder, and with pWithSubfolders those of its contact subfolders,
        /// and watches the folder and its items for changes.
        /// </summary>
        private static void ReadContactFolder(dynamic pFolder, bool pWithSubfolders, List<Contact> pContacts)
        {
            string storeId = pFolder.StoreID;
            dynamic items = pFolder.Items;
            foreach (dynamic item in items)
            {
                try
                {
                    string messageClass = item.MessageClass;
                    if (messageClass != null && messageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
                    {
                        pContacts.Add(CreateContact(item, storeId));
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex);
                }
            }

            pFolder.OnModified += m_FolderModifiedHandler;
            items.ItemChange += m_ItemChangeHandler;
            m_WatchedFolders.Add(pFolder);
            m_WatchedItems.Add(items);

            if (pWithSubfolders)
            {
                ReadContactSubfolders(pFolder, pContacts);
            }
        }

        /// <summary>
        /// Adds the contacts of the contact subfolders of a folder, with their subfolders.
        /// </summary>
        private static void ReadContactSubfolders(dynamic pFolder, List<Contact> pContacts)
        {
            foreach (dynamic folder in pFolder.Folders)
            {
                if ((int)folder.DefaultItemType == cContactItemType)
                {
                    ReadContactFolder(folder, true, pContacts);
                }
            }
        }

        /// <summary>
        /// Stops watching the contact folders read last.
        /// </summary>
        private static void UnwatchContactFolders()
        {
            foreach (dynamic folder in m_WatchedFolders)
            {
                folder.OnModified -= m_FolderModifiedHandler;
            }
            foreach (dynamic items in m_WatchedItems)
            {
                items.ItemChange -= m_ItemChangeHandler;
            }
            m_WatchedFolders.Clear();
            m_WatchedItems.Clear();
        }

        /// <summary>
        /// A watched contact folder was modified: the contacts are read again in the background,
        /// marked as caused by an item change, and OutlookParsed is raised when they are read.
        /// </summary>
        private static void OnContactFolderModified()
        {
            ItemsChangeTriggered = true;
            Task.Run(() => ParseContacts());
        }

        /// <summary>
        /// An item of a watched contact folder changed: as <see cref="OnContactFolderModified"/>.
        /// </summary>
        private static void OnContactItemChange(RDOMail pItem)
        {
            OnContactFolderModified();
        }

        /// <summary>
        /// Builds a contact from an Outlook contact item.
        /// </summary>
        private static Contact CreateContact(dynamic pItem, string pStoreId)
        {
            var contact = new Contact();
            contact.FirstName = pItem.FirstName;
            contact.LastName = pItem.LastName;
            contact.CompanyName = pItem.CompanyName;
            contact.Id = pItem.CustomerID;

            AddPhoneNumber(contact, pItem.HomeTelephoneNumber, PhoneNumber.PhoneNumberType.Home, "Phone number(Home)");
            AddPhoneNumber(contact, pItem.Home2TelephoneNumber, PhoneNumber.PhoneNumberType.Home, "Phone number(Home2)");
            AddPhoneNumber(contact, pItem.BusinessTelephoneNumber, PhoneNumber.PhoneNumberType.Business, "Phone number(Business)");
            AddPhoneNumber(contact, pItem.Business2TelephoneNumber, PhoneNumber.PhoneNumberType.Business, "Phone number(Business2)");
            AddPhoneNumber(contact, pItem.MobileTelephoneNumber, PhoneNumber.PhoneNumberType.Mobile, "Phone number(Mobile)");

            if (!String.IsNullOrEmpty((string)pItem.HomeAddress))
            {
                contact.ContactData.AddPostalAddress(new Address
                {
                    Street = pItem.HomeAddressStreet,
                    PostalCode = pItem.HomeAddressPostalCode,
                    City = pItem.HomeAddressCity,
                    Country = new Country((string)pItem.HomeAddressCountry),
                    Type = AddressType.Home,
                    DisplayName = "Address(Home)"
                });
            }
            if (!String.IsNullOrEmpty((string)pItem.BusinessAddress))
            {
                contact.ContactData.AddPostalAddress(new Address
                {
                    Street = pItem.BusinessAddressStreet,
                    PostalCode = pItem.BusinessAddressPostalCode,
                    City = pItem.BusinessAddressCity,
                    Country = new Country((string)pItem.BusinessAddressCountry),
                    Type = AddressType.Business,
                    DisplayName = "Address(Business)"
                });
            }

            foreach (string address in new string[] { pItem.Email1Address, pItem.Email2Address, pItem.Email3Address })
            {
                if (!String.IsNullOrEmpty(address))
                {
                    contact.ContactData.EmailAddresses.Add(new Email { Address = address });
                }
            }

            contact.OutlookContactReference = new OutlookItemReference((string)pItem.FullName, (string)pItem.EntryID, pStoreId);
            contact.IsOutlookContact = true;
            return contact;
        }

        /// <summary>
        /// Adds a non-empty Outlook phone number, parsed like the numbers of calls.
        /// </summary>
        private static void AddPhoneNumber(Contact pContact, string pNumber, PhoneNumber.PhoneNumberType pType, string pDisplayName)
        {
            if (String.IsNullOrEmpty(pNumber))
            {
                return;
            }

            // Spaces, slashes and dashes are removed before parsing, as for Google contacts.
            string number = pNumber.Replace(" ", String.Empty).Replace("/", String.Empty).Replace("-", String.Empty);
            if (String.IsNullOrEmpty(number))
            {
                return;
            }

            var phoneNumber = new PhoneNumber { Number = number, Type = pType, DisplayName = pDisplayName };
            try
            {
                TapiNumberParser.Instance.ParseNumber(phoneNumber);
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
            pContact.AddPhoneNumber(phoneNumber);
        }

        /// <summary>
        /// Lets the user pick a contact folder.
        /// </summary>
        /// <param name="pSelectedFolder">The folder selected at first, or null.</param>
        /// <param name="pCaption">The caption of the dialog.</param>
        /// <param name="pParentWindow">The owner window of the dialog.</param>
        /// <returns>The picked folder, or null when the user cancelled or Outlook is not available.</returns>
        public static OutlookItemReference PickContactFolder(object pSelectedFolder, string pCaption, IntPtr pParentWindow)
        {
            if (!IsAvailable)
            {
                return null;
            }

            RDOFolder folder = m_Session.PickFolder(pSelectedFolder, pCaption, pParentWindow.ToInt32());
            if (folder == null)
            {
                return null;
            }
            return new OutlookItemReference(folder.Name, folder.EntryID, folder.StoreID);
        }

        /// <summary>
        /// Opens the Outlook window of the referenced contact.
        /// </summary>
        /// <param name="pReference">The contact reference.</param>
        /// <param name="pParentWindow">The owner window.</param>
        /// <exception cref="NullReferenceException">The contact does not exist (any more).</exception>
        public static void OpenContactItemFromReference(OutlookItemReference pReference, IntPtr pParentWindow)
        {
            dynamic item = null;
            try
            {
                item = m_Session.GetMessageFromID(pReference.EntryID, pReference.StoreID);
            }
            catch (COMException ex)
            {
                DebugHelper.WriteLine(ex);
            }

            if (item == null)
            {
                throw new NullReferenceException("The Outlook contact was not found.");
            }
            item.Display(false, pParentWindow.ToInt32());
        }

        /// <summary>
        /// Creates an Outlook contact from the contact and stores its reference in the contact.
        /// </summary>
        /// <param name="pContact">The contact to add.</param>
        /// <param name="pFolderPath">The path of the contact folder, or null for the default contact folder.</param>
        /// <param name="pShow">True to open the new contact in Outlook.</param>
        public static void CreateAndAddOutlookContact(Contact pContact, string pFolderPath, bool pShow)
        {
            if (!IsAvailable)
            {
                return;
            }

            dynamic folder = pFolderPath == null
                ? m_Session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts)
                : m_Session.GetFolderFromPath(pFolderPath);
            dynamic item = folder.Items.Add("IPM.Contact");

            item.FirstName = pContact.FirstName;
            item.LastName = pContact.LastName;
            item.CompanyName = pContact.CompanyName;
            item.CustomerID = pContact.Id;

            foreach (PhoneNumber number in pContact.ContactData.PhoneNumbers)
            {
                if (number.Type == PhoneNumber.PhoneNumberType.Home && String.IsNullOrEmpty((string)item.HomeTelephoneNumber))
                {
                    item.HomeTelephoneNumber = number.Number;
                }
                else if (number.Type == PhoneNumber.PhoneNumberType.Mobile && String.IsNullOrEmpty((string)item.MobileTelephoneNumber))
                {
                    item.MobileTelephoneNumber = number.Number;
                }
                else if (String.IsNullOrEmpty((string)item.BusinessTelephoneNumber))
                {
                    item.BusinessTelephoneNumber = number.Number;
                }
                else if (String.IsNullOrEmpty((string)item.Business2TelephoneNumber))
                {
                    item.Business2TelephoneNumber = number.Number;
                }
            }

            if (pContact.ContactData.Addresses.Count > pContact.ContactData.PrimaryAddressId)
            {
                Address address = pContact.ContactData.Addresses[pContact.ContactData.PrimaryAddressId];
                item.BusinessAddressStreet = address.Street;
                item.BusinessAddressPostalCode = address.PostalCode;
                item.BusinessAddressCity = address.City;
                item.BusinessAddressCountry = address.Country.Name;
            }

            // Outlook contacts have three e-mail slots.
            if (pContact.ContactData.EmailAddresses.Count > 0)
                item.Email1Address = pContact.ContactData.EmailAddresses[0].Address;
            if (pContact.ContactData.EmailAddresses.Count > 1)
                item.Email2Address = pContact.ContactData.EmailAddresses[1].Address;
            if (pContact.ContactData.EmailAddresses.Count > 2)
                item.Email3Address = pContact.ContactData.EmailAddresses[2].Address;

            item.Save();

            pContact.OutlookContactReference = new OutlookItemReference((string)item.FullName, (string)item.EntryID, (string)folder.StoreID);
            pContact.IsOutlookContact = true;

            if (pShow)
            {
                item.Display();
            }
        }

        /// <summary>
        /// Creates an Outlook contact from the caller of the call.
        /// </summary>
        /// <param name="pCall">The call whose contact is added.</param>
        /// <param name="pFolderPath">The path of the contact folder, or null for the default contact folder.</param>
        /// <param name="pShow">True to open the new contact in Outlook.</param>
        public static void CreateAndAddOutlookContact(Call pCall, string pFolderPath, bool pShow)
        {
            CreateAndAddOutlookContact(pCall.ContactModel, pFolderPath, pShow);
        }

        #endregion

        #region Folders

        /// <summary>
        /// Opens the Outlook contacts.
        /// </summary>
        public static void ShowContacts()
        {
            ShowFolder(Outlook.OlDefaultFolders.olFolderContacts);
        }

        /// <summary>
        /// Opens the Outlook journal.
        /// </summary>
        public static void ShowJournal()
        {
            ShowFolder(Outlook.OlDefaultFolders.olFolderJournal);
        }

        /// <summary>
        /// Opens the sent mails in Outlook.
        /// </summary>
        public static void ShowSentMails()
        {
            ShowFolder(Outlook.OlDefaultFolders.olFolderSentMail);
        }

        /// <summary>
        /// Opens the Outlook tasks.
        /// </summary>
        public static void ShowTasks()
        {
            ShowFolder(Outlook.OlDefaultFolders.olFolderTasks);
        }

        /// <summary>
        /// Opens an Outlook default folder.
        /// </summary>
        private static void ShowFolder(Outlook.OlDefaultFolders pFolder)
        {
            if (!IsAvailable)
            {
                return;
            }
            m_Application.GetNamespace("MAPI").GetDefaultFolder(pFolder).Display();
        }

        #endregion

        #region Mails, tasks, journal entries

        /// <summary>
        /// Makes a mail about the call from the templates; it is shown, or sent at once.
        /// </summary>
        /// <param name="pAdapter">The call the templates are applied to.</param>
        /// <param name="pRecipientTemplate">The template of the recipient.</param>
        /// <param name="pSubjectTemplate">The template of the subject.</param>
        /// <param name="pBodyTemplate">The template of the body.</param>
        /// <param name="pShow">True to show the mail, false to send it.</param>
        public static void ShowSendMailDialog(CallAdapter pAdapter, string pRecipientTemplate, string pSubjectTemplate, string pBodyTemplate, bool pShow)
        {
            CreateMail(pAdapter, pRecipientTemplate, pSubjectTemplate, pBodyTemplate, pShow);
        }

        /// <summary>
        /// Makes a mail about a call or a contact from the mail templates of the instance.
        /// </summary>
        /// <param name="pAdapter">A CallAdapter or ContactAdapter.</param>
        /// <param name="pShow">True to show the mail, false to send it.</param>
        public static void ShowSendMailDialog(object pAdapter, bool pShow)
        {
            CreateMail(pAdapter, Instance.MailRecipientTemplate, Instance.MailSubjectTemplate, Instance.MailBodyTemplate, pShow);
        }

        /// <summary>
        /// Makes a mail from the templates applied to the adapter.
        /// </summary>
        private static void CreateMail(object pAdapter, string pRecipientTemplate, string pSubjectTemplate, string pBodyTemplate, bool pShow)
        {
            if (!IsAvailable)
            {
                return;
            }

            var mail = (Outlook._MailItem)m_Application.CreateItem(Outlook.OlItemType.olMailItem);
            mail.To = TemplateEngineProcessor.Default.Apply(pRecipientTemplate, pAdapter);
            mail.Subject = TemplateEngineProcessor.Default.Apply(pSubjectTemplate, pAdapter);
            mail.Body = TemplateEngineProcessor.Default.Apply(pBodyTemplate, pAdapter);

            if (pShow)
            {
                mail.Display(false);
            }
            else
            {
                mail.Send();
            }
        }

        /// <summary>
        /// Makes a task about the call from the templates; it is shown, or saved at once.
        /// </summary>
        /// <param name="pAdapter">The call the templates are applied to.</param>
        /// <param name="pReminder">True to set a reminder.</param>
        /// <param name="pTitleTemplate">The template of the subject.</param>
        /// <param name="pBodyTemplate">The template of the body.</param>
        /// <param name="pShow">True to show the task, false to save it.</param>
        public static void CreateOutlookTask(CallAdapter pAdapter, bool pReminder, string pTitleTemplate, string pBodyTemplate, bool pShow)
        {
            CreateTask(pAdapter, pReminder, pTitleTemplate, pBodyTemplate, pShow);
        }

        /// <summary>
        /// Makes a task about a call or a contact from the task templates of the instance.
        /// </summary>
        /// <param name="pAdapter">A CallAdapter or ContactAdapter.</param>
        /// <param name="pShow">True to show the task, false to save it.</param>
        public static void CreateOutlookTask(object pAdapter, bool pShow)
        {
            CreateTask(pAdapter, Instance.IsTaskReminderSet, Instance.TaskTitleTemplate, Instance.TaskContentTemplate, pShow);
        }

        /// <summary>
        /// Makes a task from the templates applied to the adapter.
        /// </summary>
        private static void CreateTask(object pAdapter, bool pReminder, string pTitleTemplate, string pBodyTemplate, bool pShow)
        {
            if (!IsAvailable)
            {
                return;
            }

            var task = (Outlook._TaskItem)m_Application.CreateItem(Outlook.OlItemType.olTaskItem);
            task.Subject = TemplateEngineProcessor.Default.Apply(pTitleTemplate, pAdapter);
            task.Body = TemplateEngineProcessor.Default.Apply(pBodyTemplate, pAdapter);
            task.ReminderSet = pReminder;

            if (pShow)
            {
                task.Display(false);
            }
            else
            {
                task.Save();
            }
        }

        /// <summary>
        /// Makes a journal entry about the call from the journal templates of the instance.
        /// </summary>
        /// <param name="pAdapter">The call.</param>
        /// <param name="pShow">True to show the entry, false to save it.</param>
        public static void CreateJournalEntry(CallAdapter pAdapter, bool pShow)
        {
            CreateJournalEntry(pAdapter, Instance.JournalSubjectTemplate, Instance.JournalGroupTemplate, Instance.JournalBodyTemplate, pShow);
        }

        /// <summary>
        /// Makes a journal entry about the call from the templates; it starts at the call's start
        /// and lasts as long as the call.
        /// </summary>
        /// <param name="pAdapter">The call the templates are applied to.</param>
        /// <param name="pSubjectTemplate">The template of the subject.</param>
        /// <param name="pGroupTemplate">The template of the entry type, which Outlook groups by.</param>
        /// <param name="pBodyTemplate">The template of the body.</param>
        /// <param name="pShow">True to show the entry, false to save it.</param>
        public static void CreateJournalEntry(CallAdapter pAdapter, string pSubjectTemplate, string pGroupTemplate, string pBodyTemplate, bool pShow)
        {
            if (!IsAvailable)
            {
                return;
            }

            var entry = (Outlook._JournalItem)m_Application.CreateItem(Outlook.OlItemType.olJournalItem);
            entry.Subject = TemplateEngineProcessor.Default.Apply(pSubjectTemplate, pAdapter);
            entry.Type = TemplateEngineProcessor.Default.Apply(pGroupTemplate, pAdapter);
            entry.Body = TemplateEngineProcessor.Default.Apply(pBodyTemplate, pAdapter);
            entry.Companies = pAdapter.CompanyName;
            entry.Start = pAdapter.CallStartDateTime;
            entry.Duration = pAdapter.DurationInMinutes;

            if (pShow)
            {
                entry.Display(false);
            }
            else
            {
                entry.Save();
            }
        }

        #endregion

        #region Event raisers

        /// <summary>
        /// Raises <see cref="OutlookInitialized"/>.
        /// </summary>
        private void OnOutlookInitialized(bool pSuccess)
        {
            Action<bool> handler = OutlookInitialized;
            if (handler != null)
            {
                handler(pSuccess);
            }
        }

        /// <summary>
        /// Raises <see cref="OutlookParsingStart"/>.
        /// </summary>
        private void OnOutlookParsingStart()
        {
            Action handler = OutlookParsingStart;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Raises <see cref="OutlookParsed"/>.
        /// </summary>
        private void OnOutlookParsed()
        {
            Action handler = OutlookParsed;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
