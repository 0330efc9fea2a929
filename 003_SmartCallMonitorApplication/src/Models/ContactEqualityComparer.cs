using System.Collections.Generic;

namespace SmartCallMonitorApplication.Models
{
    /// <summary>
    /// Compares contacts the way Contact.Equals does: two contacts are equal when they share any
    /// phone number.
    /// </summary>
    public class ContactEqualityComparer : IEqualityComparer<Contact>
    {
        #region IEqualityComparer<Contact> Members

        /// <summary>
        /// True for the same instance, or when both contacts share a phone number.
        /// </summary>
        public bool Equals(Contact pFirst, Contact pSecond)
        {
            if (ReferenceEquals(pFirst, pSecond))
            {
                return true;
            }

            if (pFirst == null || pSecond == null)
            {
                return false;
            }

            return pFirst.Equals(pSecond);
        }

        /// <summary>
        /// The same value for every contact: equality by any shared number allows no hash taken
        /// from the numbers, so hashed collections fall back to Equals.
        /// </summary>
        public int GetHashCode(Contact pContact)
        {
            return 0;
        }

        #endregion
    }
}
