/*
 * Holds a postal address that supports an emptiness test, a comma-joined display string and value
 * equality. Editing follows IEditableObject: BeginEdit snapshots the address, CancelEdit copies
 * the snapshot's country, city, street, postal code and type back, and EndEdit drops the snapshot.
 * Outside a BeginEdit pair, CancelEdit and EndEdit do nothing.
 */
namespace SmartCallMonitorApplication.Models.ContactData
{
    using Jam.ExtensionMethods;
    using SmartCallMonitorApplication.Core.ModelBase;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text;

    [Serializable]
    public class Address : Model, IEditableObject
    {
        // added to track the edit status
        private Address m_TempAddress;

        private bool m_Editing;

        public Address()
        {
            // Country starts non-null because IsEmpty, ToString and Equals read Country members
            // without a null check.
            this.Country = new Country();
        }

        public string DisplayName
        {
            get;
            set;
        }

        public AddressType Type
        {
            get;
            set;
        }

        public string Street
        {
            get;
            set;
        }

        public string PostalCode
        {
            get;
            set;
        }

        public string City
        {
            get;
            set;
        }

        public Country Country
        {
            get;
            set;
        }

        public Boolean IsEmpty
        {
            get
            {
                if (!String.IsNullOrEmpty(this.Street))
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(this.PostalCode))
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(this.City))
                {
                    return false;
                }

                // Reached only when street, postal code and city are all null or empty, so the
                // country name alone decides whether the address is empty.
                return String.IsNullOrEmpty(this.Country.Name);
            }
        }

        public void BeginEdit()
        {
            // A repeated BeginEdit keeps the first snapshot, so CancelEdit returns to the state
            // before the first BeginEdit call.
            if (!this.m_Editing)
            {
                this.m_TempAddress = this.Clone();
            }

            this.m_Editing = true;
        }

        public void CancelEdit()
        {
            if (this.m_Editing)
            {
                this.Country = this.m_TempAddress.Country;
                this.City = this.m_TempAddress.City;
                this.Street = this.m_TempAddress.Street;
                this.PostalCode = this.m_TempAddress.PostalCode;
                this.Type = this.m_TempAddress.Type;
                this.m_Editing = false;
            }
        }

        public void EndEdit()
        {
            if (this.m_Editing)
            {
                this.m_TempAddress = null;
                this.m_Editing = false;
            }
        }

        public override String ToString()
        {
            return this.ToString(true);
        }

        public String ToString(Boolean pAddTypePrefix)
        {
            StringBuilder address = new StringBuilder();

            Boolean streetIsEmpty = String.IsNullOrEmpty(this.Street);
            Boolean postalCodeIsEmpty = String.IsNullOrEmpty(this.PostalCode);
            Boolean cityIsEmpty = String.IsNullOrEmpty(this.City);
            Boolean countryIsEmpty = String.IsNullOrEmpty(this.Country.Name);

            // Each part is appended only when it is non-empty, and a comma separator is added only
            // when some earlier part was written. For street "Main 1", no postal code, city "Town"
            // and country "X", the result is "Main 1, Town, X".
            if (!streetIsEmpty)
            {
                address.Append(this.Street);
            }

            if (!postalCodeIsEmpty)
            {
                if (!streetIsEmpty)
                {
                    address.Append(", ");
                }

                address.Append(this.PostalCode);
            }

            if (!cityIsEmpty)
            {
                if (!streetIsEmpty || !postalCodeIsEmpty)
                {
                    address.Append(", ");
                }

                address.Append(this.City);
            }

            if (!countryIsEmpty)
            {
                if (!streetIsEmpty || !postalCodeIsEmpty || !cityIsEmpty)
                {
                    address.Append(", ");
                }

                address.Append(this.Country.Name);
            }

            return address.ToString().ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Compares country, city, postal code and street. Type and DisplayName do not take part in
        /// equality.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            Address address = obj as Address;

            if (address == null)
            {
                return false;
            }

            if (!this.Country.Equals(address.Country))
            {
                return false;
            }

            if (this.City != address.City)
            {
                return false;
            }

            if (this.PostalCode != address.PostalCode)
            {
                return false;
            }

            return (this.Street == address.Street);
        }

        public override Int32 GetHashCode()
        {
            // The hash uses only city, postal code and street, all of which Equals also compares,
            // so equal addresses get equal hashes. A null in any of the three gives 0.
            if ((this.City == null) || (this.PostalCode == null) || (this.Street == null))
            {
                return 0;
            }

            return (this.City.GetHashCode()
                ^ this.PostalCode.GetHashCode()
                ^ this.Street.GetHashCode());
        }
    }
}
