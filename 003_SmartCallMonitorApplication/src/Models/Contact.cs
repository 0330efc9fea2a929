/*
 * Represents one phone-book contact, holding names, a picture, grouped contact details, notes and
 * source markers, and refuses to add a phone number it already matches in any of several prefix
 * forms. Two contacts count as equal when they share at least one phone number, so every instance
 * gives the same hash code. Editing follows IEditableObject: BeginEdit queues a snapshot on the
 * WPF dispatcher, CancelEdit queues a restore from that snapshot, and EndEdit drops it. The
 * snapshot is shared state guarded by m_LockObj, and CloningComplete fires once queued work has
 * finished.
 */
using System;
using System.Linq;

using System.Configuration;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Threading;

using Jam.ExtensionMethods;

using SmartCallMonitorApplication.Core.ModelBase;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.Models.ContactData;

namespace SmartCallMonitorApplication.Models
{
    [Serializable]
    [XmlType("Contact")]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class Contact : Model, IEditableObject
    {
        #region Properties

        [Range(0, 99999)]
        public string Id { get; set; }

        /// <summary>
        /// Accepts only 1 to 40 ASCII letters, German umlauts, apostrophes or whitespace, so digits
        /// and most punctuation fail validation with the given message.
        /// </summary>
        [RegularExpression("^[a-zA-ZäöüÄÖÜ''-'\\s]{1,40}$", ErrorMessage = "Numbers and special characters are not allowed in the name.")]
        public string FirstName { get; set; }

        [RegularExpression("^[a-zA-ZäöüÄÖÜ''-'\\s]{1,40}$", ErrorMessage = "Numbers and special characters are not allowed in the name.")]
        public string LastName { get; set; }

        [RegularExpression("^[a-zA-ZäöüÄÖÜ''-'\\s]{1,40}$", ErrorMessage = "Numbers and special characters are not allowed in the name.")]
        public string CompanyName { get; set; }

        [Browsable(true)]
        public Picture Picture { get; set; }

        [Browsable(true)]
        public ContactInfo ContactData { get; set; }

        [Browsable(true)]
        public string Notes { get; set; }

        public string LookedUpBy { get; set; }

        public OutlookItemReference OutlookContactReference { get; set; }

        #region Identification marker properties

        public bool IsOutlookContact;
        public bool IsGoogleContact;

        #endregion

        /// <summary>
        /// Inverts the base model's HasErrors flag, so it turns false as soon as any validation
        /// error is recorded.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !HasErrors;
            }
        }

        /// <summary>
        /// Snapshot taken by BeginEdit's queued work and read by CancelEdit's restore; it is set
        /// and cleared under m_LockObj.
        /// </summary>
        private Contact m_TempContact = null;
        private bool m_Editing;

        #endregion

        #region Construction

        #region Object Lock Handle

        private object m_LockObj = new object();

        #endregion

        public Contact()
        {
            m_Editing = false;
            ContactData = new ContactInfo();
            Picture = new Picture();
        }

        /// <summary>
        /// Copies names, Id and the Outlook reference, clones the picture if there is one and
        /// always clones ContactData, so pContact.ContactData must not be null; Notes, LookedUpBy
        /// and the two marker flags are not copied.
        /// </summary>
        public Contact(Contact pContact)
        {
            m_Editing = false;
            FirstName = pContact.FirstName;
            LastName = pContact.LastName;
            CompanyName = pContact.CompanyName;
            Id = pContact.Id;
            OutlookContactReference = pContact.OutlookContactReference;
            if (pContact.Picture != null)
            {
                Picture = pContact.Picture.Clone();
            }
            ContactData = pContact.ContactData.Clone();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the number from the parts the call info already split out; pCall.CallInfo must be
        /// non-null, and a number HasNumber already matches is ignored.
        /// </summary>
        public void AddPhoneNumber(Call pCall)
        {
            if (pCall == null) return;
            if (HasNumber(pCall.CallInfo.CalledNumber)) return;

            PhoneNumber newNumber = new PhoneNumber();
            newNumber.Number = pCall.CallInfo.CalledNumber;
            newNumber.InternationalCode = pCall.CallInfo.InternationalPrefix;
            newNumber.AreaCode = pCall.CallInfo.LocalAreaCode;
            newNumber.LocalNumber = pCall.CallInfo.LocalCode;
            ContactData.PhoneNumbers.Add(newNumber);
            
        }

        public void AddPhoneNumber(PhoneNumber pNumberObj)
        {
            if (pNumberObj == null) return;
            if (HasNumber(pNumberObj.Number)) return;

            ContactData.PhoneNumbers.Add(pNumberObj);
            
        }

        /// <summary>
        /// A plain string fills only Number, leaving the prefix and area parts empty.
        /// </summary>
        public void AddPhoneNumber(string pNumber)
        {
            if(pNumber.IsNullOrEmpty() == true) return;
            if(HasNumber(pNumber)) return;

            PhoneNumber number = new PhoneNumber{ Number = pNumber };
            ContactData.PhoneNumbers.Add(number);

            
        }

        /// <summary>
        /// Compares the query against each stored number in several spellings. For example, with
        /// InternationalCode "49" and RegionCodeAndLocalNumber "301234", the queries "49301234",
        /// "0049301234", "+49301234" and "301234" all match, as do the stored Number and the form
        /// without the leading zero. Null or empty queries never match.
        /// </summary>
        public bool HasNumber(string pNumber)
        {
            if (pNumber.IsNullOrEmpty() == true) return false;

            return ContactData.PhoneNumbers.Any
            (
                number => pNumber == number.InternationalCode + number.RegionCodeAndLocalNumber
                        || pNumber == "00" + number.InternationalCode + number.RegionCodeAndLocalNumber
                        || pNumber == "+" + number.InternationalCode + number.RegionCodeAndLocalNumber
                        || pNumber == number.RegionCodeAndLocalNumber
                        || pNumber == number.RegionCodeAndLocalNumberWithoutZero
                        || pNumber == number.Number
            );
        }

        #endregion

        #region Overridden methods

        public override int GetHashCode()
        {
            // Equality rests on any shared phone number, not on the ID, so every contact
            // returns the same hashcode.
            return 0;
        }

        public override bool Equals(Object pObj)
        {
            if(pObj == null) return false;
            Contact otherContact = pObj as Contact;
            if(otherContact == null) return false;
            return this.Equals(otherContact);
        }

        /// <summary>
        /// Equal when any number of pOther equals any number here, so contacts without phone
        /// numbers equal only themselves. The relation is not transitive: A sharing one number with
        /// B and B sharing another with C does not make A equal to C. pOther must be non-null; the
        /// object overload filters null first.
        /// </summary>
        public bool Equals(Contact pOther)
        {
            if (ReferenceEquals(this, pOther)) return true;
            // Contacts are considered equal if they contains any corresponding phone number
            return pOther.ContactData.PhoneNumbers.Any
            (
                n1 => this.ContactData.PhoneNumbers.Any(n2 => n2.Equals(n1))
            );
        }

        /// <summary>
        /// Builds one line each for the name, the company with its localized label, and the primary
        /// phone, address and email, skipping empty parts; Trim strips the trailing " \n" of the
        /// last line.
        /// </summary>
        public override string ToString()
        {
            string name = "";
            string details = "";
            string company = Properties.Resources.Company;
            if (!String.IsNullOrEmpty(FirstName) || !String.IsNullOrEmpty(LastName))
                name = name + FirstName + " " + LastName + " \n";
            if (!String.IsNullOrEmpty(CompanyName))
                name = name + company + ": " + CompanyName + " \n";

            if (ContactData != null)
            {
                if (ContactData.PhoneNumbers != null && ContactData.PhoneNumbers.Count > 0)
                    details = details + ContactData.PrimaryPhoneNumber.FormattedNumber + " \n";

                if (ContactData.Addresses != null && ContactData.Addresses.Count > 0)
                    details = details + ContactData.PrimaryAddress + " \n";
                if (ContactData.EmailAddresses != null && ContactData.EmailAddresses.Count > 0)
                    details = details + ContactData.PrimaryEmailAddress + " \n";
            }

            return (name + details).ToString(CultureInfo.CurrentUICulture).Trim();
        }

        #endregion

        #region Events

        private enum CloningType { BEGIN, CANCEL };

        /// <summary>
        /// Raised on the dispatcher thread, inside the lock, after BeginEdit's snapshot or
        /// CancelEdit's restore has completed.
        /// </summary>
        public event CloningCompleteDelegate CloningComplete;

        private delegate void CloningDelegate();

        public delegate void CloningCompleteDelegate(EventArgs pArgs);
        
        #endregion

        #region IEditableObject Interface

        /// <summary>
        /// Returns before the snapshot exists, because the clone runs later at SystemIdle priority;
        /// listeners learn it is ready through CloningComplete. Application.Current must exist, so
        /// this needs a running WPF application.
        /// </summary>
        public void BeginEdit()
        {
            CloningDelegate _BuildConList = null;

            if (!m_Editing)
            {
                if (_BuildConList == null)
                {
                    _BuildConList = delegate()
                    {
                        lock (m_LockObj)
                        {
                            m_TempContact = new Contact();
                            // MemberwiseClone copies references, so the snapshot would share the
                            // same ContactInfo and its lists; replacing it with a clone keeps
                            // later edits out of the snapshot. Picture stays shared.
                            m_TempContact = this.MemberwiseClone() as Contact;

                            ContactInfo contactInfo = this.ContactData.Clone();
                            m_TempContact.ContactData = contactInfo;

                            if (CloningComplete != null)
                                CloningComplete(new EventArgs());
                        }
                    };
                }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, _BuildConList);

                m_Editing = true;
            }
        }

        /// <summary>
        /// Both edit delegates go to the same dispatcher at the same priority, so a restore queued
        /// after a BeginEdit runs after that BeginEdit's snapshot.
        /// </summary>
        public void CancelEdit()
        {
            CloningDelegate _UndoChanges = null;

            if (m_Editing)
            {
                if (_UndoChanges == null)
                {
                    _UndoChanges = delegate()
                    {
                        lock (m_LockObj)
                        {
                            // The snapshot's ContactData is cloned again so the restored contact
                            // and the snapshot do not share lists.
                            ContactInfo clonedContactInfo = m_TempContact.ContactData.Clone();

                            FirstName = m_TempContact.FirstName;
                            LastName = m_TempContact.LastName;
                            CompanyName = m_TempContact.CompanyName;
                            Id = m_TempContact.Id;
                            Notes = m_TempContact.Notes;
                            LookedUpBy = m_TempContact.LookedUpBy;
                            // The snapshot and this contact share one Picture object, so this
                            // restores the reference, not changes made inside that object.
                            Picture = m_TempContact.Picture;

                            this.ContactData = clonedContactInfo;

                            if (CloningComplete != null)
                                CloningComplete(new EventArgs());
                        }
                    };
                }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, _UndoChanges);

                m_Editing = false;
            }
        }

        /// <summary>
        /// Runs synchronously without the dispatcher and raises no event; it only drops the
        /// snapshot and leaves the edited values in place.
        /// </summary>
        public void EndEdit()
        {
            if (m_Editing)
            {
                lock (m_LockObj)
                {
                    m_TempContact = null;
                }

                m_Editing = false;
            }
        }
        
        #endregion
    }
}
