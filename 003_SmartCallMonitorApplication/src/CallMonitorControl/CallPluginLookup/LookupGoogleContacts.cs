/*
 * Matches the called number against the contact list cached in GoogleHelper and copies the match's
 * first name, addresses and email addresses onto the call's contact. It returns false without
 * searching while the helper is uninitialized, still parsing, or holding no contacts.
 */
using System.Web;

using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;

using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;

using SmartCallMonitorApplication.CallMonitorControl.Helper;

namespace CallMonitorControl.CallPluginLookup
{
    public class LookupGoogleContacts : SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.CallPluginLookup
    {
        public override bool ReverseLookup(Call pCall)
        {            
            if (GoogleHelper.Initialized)
            {
                if (GoogleHelper.Parsing == false)
                {
                    if (GoogleHelper.Contacts.Count > 0)
                    {
                        // The called number is passed unchanged; no regional form is tried here.
                        Contact FoundContact = GoogleHelper.GetContactByNumber(pCall.CallInfo.CalledNumber);

                        if (FoundContact != null)
                        {
                            // Only the first name is copied, so the last name and company on the
                            // call's contact are left as they were.
                            pCall.ContactModel.FirstName = FoundContact.FirstName;

                            foreach (Address objAddress in FoundContact.ContactData.Addresses)
                            {
                                pCall.ContactModel.ContactData.AddPostalAddress(objAddress);
                            }
                            foreach (Email objEMail in FoundContact.ContactData.EmailAddresses)
                            {
                                pCall.ContactModel.ContactData.EmailAddresses.Add(objEMail);
                            }

                            pCall.ContactModel.LookedUpBy = this.ToString();
                        
                            return true;
                        }                    
                    }
                }
            }
            // Reached for every case without a match, including when the cache is not ready.
            return false;
        }                

    }
}
