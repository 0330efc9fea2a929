/*
 * Holds a contact's email addresses, phone numbers and postal addresses as lists, each paired with
 * an integer index that picks its primary entry. The primary getters read through those indices,
 * and postal addresses are added only when the list doesn't already contain them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using SmartCallMonitorApplication.Core.ModelBase;

#endregion

namespace SmartCallMonitorApplication.Models.ContactData
{
  [Serializable]
  public class ContactInfo : Model
  {
    #region Constructors

    /// <summary>
    /// All three lists start empty, so the primary getters and AddPostalAddress need no null checks
    /// unless a setter later assigns null.
    /// </summary>
    public ContactInfo()
    {
      EmailAddresses = new List<Email>();
      PhoneNumbers = new List<PhoneNumber>();
      Addresses = new List<Address>();
    }

    #endregion

    #region Properties

    [Browsable( true )]
    public List<Email> EmailAddresses { get; set; }

    public Email PrimaryEmailAddress
    {
      get
      {
        // An empty list yields a new default Email that is not stored; otherwise PrimaryEmailId
        // must be below Count, e.g. Id 2 with two entries throws.
        if( EmailAddresses.Count > 0 )
        {
          return EmailAddresses[PrimaryEmailId];
        }

        return new Email();
      }
    }

    [Browsable( true )]
    public List<PhoneNumber> PhoneNumbers { get; set; }

    public PhoneNumber PrimaryPhoneNumber
    {
      get
      {
        if( PhoneNumbers.Count > 0 )
        {
          return PhoneNumbers[PrimaryPhoneNumberId];
        }

        return new PhoneNumber();
      }
    }

    [Browsable( true )]
    public List<Address> Addresses { get; set; }

    public Address PrimaryAddress
    {
      get
      {
        if( Addresses.Count > 0 )
        {
          return Addresses[PrimaryAddressId];
        }

        return new Address();
      }
    }

    /// <summary>
    /// This is a list position, not an identifier; 0 picks the first address.
    /// </summary>
    [DefaultValue( 0 )]
    public int PrimaryAddressId { get; set; }

    [DefaultValue( 0 )]
    public int PrimaryPhoneNumberId { get; set; }

    [DefaultValue( 0 )]
    public int PrimaryEmailId { get; set; }

    #endregion

    #region Public methods

    public void AddPostalAddress( Address pAddress )
    {
      // Duplicates, as judged by Address equality, are silently ignored.
      if( !Addresses.Contains( pAddress ) )
      {
        Addresses.Add( pAddress );
      }
    }

    public void AddPostalAddress( string pStreet, string pPostalCode, string pCity )
    {
      AddPostalAddress( new Address { Street = pStreet, PostalCode = pPostalCode, City = pCity } );
    }

    #endregion

    public override string ToString()
    {
      return PhoneNumbers.ToString() + Addresses + EmailAddresses;
    }
  }
}
