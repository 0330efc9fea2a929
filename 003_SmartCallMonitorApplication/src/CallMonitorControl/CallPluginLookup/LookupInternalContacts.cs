/*
 * Resolves a call's contact from the local data repository, matching on the call's called number.
 */
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup
{
    public class LookupInternalContacts : CallPluginLookup
    {
        private DataRepository m_DataRepository;

        public LookupInternalContacts(DataRepository pRepository)
        {
            m_DataRepository = pRepository;
        }

        public override bool ReverseLookup(Call pCall)
        {
            // Lookup Source in internal data files
            var lContact = m_DataRepository.GetContactByNumber(pCall.CallInfo.CalledNumber);

            // On a hit the contact is attached to the call and stamped with this lookup's name
            // before returning true; a miss returns false and leaves ContactModel as it was.
            if (lContact != null)
            {
                pCall.ContactModel = lContact;
                pCall.ContactModel.LookedUpBy = "LookupInternalContacts";
                return true;
            }
         return false;
        }
    }
}
