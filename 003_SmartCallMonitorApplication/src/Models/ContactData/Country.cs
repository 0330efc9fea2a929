using System;
using SmartCallMonitorApplication.Core.ModelBase;

namespace SmartCallMonitorApplication.Models.ContactData
{
    /// <summary>
    /// A country by name and ISO code, as shown in addresses and calls. Two countries are equal
    /// when name and ISO code are equal.
    /// </summary>
    [Serializable]
    public class Country : Model
    {
        #region Constructors

        /// <summary>
        /// Creates an empty country.
        /// </summary>
        public Country()
        {
        }

        /// <summary>
        /// Creates a country from its name, e.g. "Germany" or "Deutschland". The ISO code is taken
        /// from the country table of CountryHelper when the name is in it.
        /// </summary>
        /// <param name="pName">The country name.</param>
        public Country(string pName)
        {
            string isoCode;

            Name = pName;

            if (pName != null && CountryHelper.cCountryNameToIsoDict.TryGetValue(pName, out isoCode))
            {
                IsoCode = isoCode;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The country name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The ISO code of the country, e.g. "DE".
        /// </summary>
        public string IsoCode { get; set; }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Countries are equal when name and ISO code are equal.
        /// </summary>
        public override bool Equals(object pObj)
        {
            Country country = pObj as Country;

            if (country == null)
            {
                return false;
            }

            return (Name == country.Name) && (IsoCode == country.IsoCode);
        }

        /// <summary>
        /// Built from name and ISO code, the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name == null ? 0 : Name.GetHashCode()) ^ (IsoCode == null ? 0 : IsoCode.GetHashCode());
        }

        #endregion
    }
}
