using System;
using SmartCallMonitorApplication.Core.ModelBase;

namespace SmartCallMonitorApplication.Models.ContactData
{
    /// <summary>
    /// One phone number of a contact: the number as given and the parts the number parser fills
    /// in (international code, area code, local number). Two phone numbers are equal when the
    /// numbers as given are equal.
    /// </summary>
    [Serializable]
    public class PhoneNumber : Model
    {
        #region Enums

        /// <summary>
        /// Kind of a phone number.
        /// </summary>
        public enum PhoneNumberType
        {
            Home,
            Business,
            Mobile
        }

        #endregion

        #region Properties

        /// <summary>
        /// The number as given, e.g. "+49 89 12345" or "08912345".
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// The kind of the number.
        /// </summary>
        public PhoneNumberType Type { get; set; }

        /// <summary>
        /// The name shown for the number, e.g. "Phone number(Home)".
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The international dialing code without leading zeros or plus, e.g. "49".
        /// </summary>
        public string InternationalCode { get; set; }

        /// <summary>
        /// The area code without the national "0", e.g. "89".
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// The local number after the area code, e.g. "12345".
        /// </summary>
        public string LocalNumber { get; set; }

        /// <summary>
        /// Area code and local number in national form, e.g. "08912345".
        /// </summary>
        public string RegionCodeAndLocalNumber { get; set; }

        /// <summary>
        /// Area code and local number without the national "0", e.g. "8912345".
        /// </summary>
        public string RegionCodeAndLocalNumberWithoutZero { get; set; }

        /// <summary>
        /// The full number with a leading plus, e.g. "+498912345". Never null.
        /// </summary>
        public string FullNumberWithLeadingPlus
        {
            get { return "+" + InternationalCode + RegionCodeAndLocalNumberWithoutZero; }
        }

        /// <summary>
        /// The full number with leading zeros, e.g. "00498912345". Never null.
        /// </summary>
        public string FullNumberWithLeadingZeros
        {
            get { return "00" + InternationalCode + RegionCodeAndLocalNumberWithoutZero; }
        }

        /// <summary>
        /// The number for display in international form, e.g. "+49 89/12345". Falls back to Number
        /// until international code, area code and local number are all known.
        /// </summary>
        public string FormattedNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(InternationalCode) && !string.IsNullOrEmpty(AreaCode) && !string.IsNullOrEmpty(LocalNumber))
                {
                    return string.Concat("+", InternationalCode, " ", AreaCode, "/", LocalNumber);
                }

                return Number;
            }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Phone numbers are equal when the numbers as given are equal; kind and display name are
        /// ignored.
        /// </summary>
        public override bool Equals(object pObj)
        {
            PhoneNumber number = pObj as PhoneNumber;

            if (number == null)
            {
                return false;
            }

            return Number == number.Number;
        }

        /// <summary>
        /// Built from Number, the value Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return Number == null ? 0 : Number.GetHashCode();
        }

        #endregion
    }
}
