using System.Linq;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup
{
    /// <summary>
    /// Matches the called number against the Outlook contacts already read by OutlookHelper; Outlook
    /// itself is not asked here.
    /// </summary>
    public class LookupOutlook : CallPluginLookup
    {
        #region Methods

        /// <summary>
        /// Copies the Outlook contact that has the called number into the call's contact.
        /// </summary>
        /// <param name="pCall">The call to look up.</param>
        /// <returns>True when an Outlook contact was found.</returns>
        public override bool ReverseLookup(Call pCall)
        {
            // Nothing is found while Outlook is missing or its contacts are being read.
            if (!OutlookHelper.IsAvailable || OutlookHelper.Parsing)
            {
                return false;
            }

            Contact foundContact = OutlookHelper.OutlookContacts.FirstOrDefault(contact => contact.HasNumber(pCall.CallInfo.CalledNumber));
            if (foundContact == null)
            {
                return false;
            }

            pCall.ContactModel.FirstName = foundContact.FirstName;
            pCall.ContactModel.LastName = foundContact.LastName;
            pCall.ContactModel.CompanyName = foundContact.CompanyName;

            foreach (Address address in foundContact.ContactData.Addresses)
            {
                pCall.ContactModel.ContactData.AddPostalAddress(address);
            }
            foreach (Email email in foundContact.ContactData.EmailAddresses)
            {
                pCall.ContactModel.ContactData.EmailAddresses.Add(email);
            }

            pCall.ContactModel.OutlookContactReference = foundContact.OutlookContactReference;
            pCall.ContactModel.IsOutlookContact = true;
            // AddContactBookJournal tests this exact name.
            pCall.ContactModel.LookedUpBy = "LookupOutlook";

            return true;
        }

        #endregion
    }
}
