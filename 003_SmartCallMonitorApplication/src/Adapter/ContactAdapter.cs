/*
 * Wraps a Contact model as a bindable view model that flattens the model's names, phone numbers,
 * emails, addresses and picture into display strings, many of them tagged with
 * TemplateEngineSource keys for templates. Several setters write through to the model and raise
 * property-change notifications for the matching getters. Editing follows IEditableObject:
 * BeginEdit, EndEdit and CancelEdit are forwarded to the model, with one flag making sure only one
 * model edit runs at a time. On CancelEdit the adapter subscribes to the model's CloningComplete
 * event, and OnCloningComplete unsubscribes and raises the adapter's own CloningComplete with
 * itself as sender.
 */
using Jam.ExtensionMethods;
using Jam.TemplateEngine;
using SmartCallMonitorApplication.Core.ViewModelAdapterBase;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using SmartCallMonitorApplication.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;

namespace SmartCallMonitorApplication.Adapter
{
  /// <summary>
  /// Marked serializable; the base adapter holds the Contact that every property reads through
  /// Model.
  /// </summary>
  [Serializable]
  public class ContactAdapter : AdapterBase<Contact>, IEditableObject
  {
    /// <summary>
    /// Delegate for the cloning complete event
    /// </summary>
    public delegate void CloningCompleteDelegate(object pSender, EventArgs pArgs);

    /// <summary>
    /// Event handler for the cloning complete event
    /// </summary>
    public event CloningCompleteDelegate CloningComplete;

    /// <summary>
    /// True between BeginEdit and the matching EndEdit or CancelEdit; keeps repeated BeginEdit
    /// calls from starting a second model edit and turns End/Cancel into no-ops when no edit is
    /// open.
    /// </summary>
    bool m_Editing;

    #region Constructors
    public ContactAdapter( Contact pModel )
      : base( pModel )
    {
      m_Editing = false;
    }
    #endregion

    /// <summary>
    /// The customer id
    /// </summary>
    [TemplateEngineSourceAttribute("CustomerId")]
    public string Id
    {
      get { return Model?.Id; }
      set
      {
        // With no model the setter does nothing, not even a change notification, unlike
        // CompanyName, FirstName and LastName, which notify regardless.
        if (Model != null)
        {
          Model.Id = value;
          OnPropertyChanged(() => Id);
        }
      }
    }

    public bool IsOutlookContact
    {
      get { return Model.IsOutlookContact; }
    }

    public bool IsGoogleContact
    {
      get { return Model.IsGoogleContact; }
    }

    /// <summary>
    /// The full name
    /// </summary>
    [TemplateEngineSourceAttribute("FullName")]
    public string Fullname
    {
      // Computed on each read, e.g. "Ann" and "Lee" give "Ann Lee"; no setter in this class raises
      // a change notification for it.
      get { return (Model != null) ? Model.FirstName + " " + Model.LastName : string.Empty; }
    }

    /// <summary>
    /// The company name
    /// </summary>
    [TemplateEngineSourceAttribute("CompanyName")]
    public string CompanyName
    {
      get { return Model?.CompanyName ?? string.Empty; }
      set
      {
        if (Model != null)
          Model.CompanyName = value;

        OnPropertyChanged(() => CompanyName);
      }
    }

    /// <summary>
    /// The first name
    /// </summary>
    [TemplateEngineSourceAttribute("FirstName")]
    public string FirstName
    {
      get { return (Model != null) ? Model.FirstName : string.Empty; }
      set
      {
        if (Model != null)
          Model.FirstName = value;

        OnPropertyChanged(() => FirstName);
      }
    }

    /// <summary>
    /// The last name
    /// </summary>
    [TemplateEngineSourceAttribute("LastName")]
    public string LastName
    {
      get { return (Model != null) ? Model.LastName : string.Empty; }
      set
      {
        if (Model != null)
          Model.LastName = value;

        OnPropertyChanged(() => LastName);
      }
    }

    /// <summary>
    /// The choosen contact data
    /// </summary>
    public ContactInfo ContactData
    {
      get { return Model.ContactData; }
    }

    public string GroupName
    {
      get
      {
        // Picks the first non-empty of last name, first name and company, upper-cased with the
        // current culture; e.g. an empty last name and first name "ann" give "ANN".
        if (!string.IsNullOrEmpty(LastName))
          return LastName.ToUpper();
        else if (!string.IsNullOrEmpty(FirstName))
          return FirstName.ToUpper();
        else if (!string.IsNullOrEmpty(CompanyName))
          return CompanyName.ToUpper();
        else
          return string.Empty;
      }
    } 

    /// <summary>
    /// The contact string ( firstname lastname )
    /// </summary>
    public string Contact
    {
      get { return Model.ToString(); }
    }

    public string ContactDataString
    {
      get
      {
        // Builds a multi-line summary: name line, company line, primary address, then primary
        // email, each part added only when non-empty.
        string nameString = "";
        string addressString = "";

        // Localized label placed in front of the company name.
        string sCompany = Resources.Company;

        if (!string.IsNullOrEmpty(FirstName) || !string.IsNullOrEmpty(LastName))
        {
          // With only a last name this adds " Lee \n"; the final Trim removes the leading space
          // and any trailing newline, but inner " \n" endings stay.
          nameString += FirstName + " " + LastName + " \n";
        }

        if (!string.IsNullOrEmpty(CompanyName))
        {
          nameString += sCompany + ": " + CompanyName + " \n";
        }

        if (!PrimaryAddressString.IsNullOrEmpty())
        {
          addressString += PrimaryAddressString + "\n";
        }

        if (!PrimaryEmailAddress.IsNullOrEmpty())
        {
          addressString += PrimaryEmailAddress;
        }

        // Example: "Ann", "Lee", no company, address "Main St", no email gives "Ann Lee \nMain
        // St".
        return (nameString + addressString).Trim();
      }
    }

    public CallMonitorControl.Helper.OutlookItemReference OutlookItemRef
    {
      get { return Model.OutlookContactReference; }
      set { Model.OutlookContactReference = value; }
    }

    public bool HasPictureData
    {
      // Dereferences Model and its Picture without checks, so both must exist, unlike the guarded
      // Picture property below.
      get { return Model.Picture.HasPictureData; }
    }

    public string Picture
    {
      get
      {
        // Falls back to the default picture path when the model, its picture or its picture data
        // is missing.
        return (Model?.Picture != null)
          ? Model.Picture.HasPictureData
            ? Model.Picture.SourcePath
            : Models.ContactData.Picture.cDefaultPicPath
          : Models.ContactData.Picture.cDefaultPicPath;
      }
      set
      {
        if (Model?.Picture != null)
        {
          Model.Picture.SourcePath = value;
          OnPropertyChanged(() => Picture);
        }
      }
    }

    [TemplateEngineSourceAttribute("PrimaryEmail")]
    public string PrimaryEmailAddress
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.EmailAddresses != null)
          {
            int count = Model.ContactData.EmailAddresses.Count;

            if (!count.Equals(0))
            {
              // PrimaryEmailId must lie inside the list; an empty address at that index yields an
              // empty string, just like an empty list.
              if (!string.IsNullOrEmpty(Model.ContactData.EmailAddresses[Model.ContactData.PrimaryEmailId].Address))
                return Model.ContactData.EmailAddresses[Model.ContactData.PrimaryEmailId].Address;
            }
          }
        }
        return string.Empty;
      }
      set
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.EmailAddresses != null)
          {
            // Writing always makes index 0 the primary, then overwrites the first email or adds
            // one if the list is empty; no change notification is raised.
            Model.ContactData.PrimaryEmailId = 0;

            int count = Model.ContactData.EmailAddresses.Count;

            if (!count.Equals(0))
              Model.ContactData.EmailAddresses[0].Address = value;
            else
              Model.ContactData.EmailAddresses.Add(new Email { Address = value });
          }

        }
      }
    }

    [TemplateEngineSourceAttribute("Emails")]
    public string EmailAddresses
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.EmailAddresses != null)
          {
            int count = Model.ContactData.EmailAddresses.Count;
            if (!count.Equals(0))
            {
              string returnEmails = string.Empty;

              // One Email in every row
              foreach (Email email in Model.ContactData.EmailAddresses)
              {
                // Uses each Email's string form; every entry, the last included, is followed by a
                // newline.
                returnEmails += email + "\n";
              }
              return returnEmails;
            }
          }
        }
        return string.Empty;
      }
    }

    [TemplateEngineSourceAttribute("PrimaryPhoneNumber")]
    public string PrimaryPhoneNumber
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.PhoneNumbers != null)
          {
            var count = Model.ContactData.PhoneNumbers.Count;
            if (!count.Equals(0))
            {
              if (!string.IsNullOrEmpty(Model.ContactData.PhoneNumbers[Model.ContactData.PrimaryPhoneNumberId].Number))
                return Model.ContactData.PhoneNumbers[Model.ContactData.PrimaryPhoneNumberId].Number;
            }
          }
        }
        return string.Empty;
      }
      set
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.PhoneNumbers != null)
          {
            // The primary id is reset to 0 before writing; an empty list gets its first number
            // through the model's AddPhoneNumber instead.
            Model.ContactData.PrimaryPhoneNumberId = 0;

            if (Model.ContactData.PhoneNumbers.Count != 0)
              Model.ContactData.PrimaryPhoneNumber.Number = value;
            else
              Model.AddPhoneNumber(value);

            // Raised only when the phone list exists, while the formatted notification below fires
            // whenever ContactData exists.
            OnPropertyChanged( () => PrimaryPhoneNumber );
          }

          OnPropertyChanged(() => PrimaryPhoneNumberFormatted);
        }
      }
    }

    public string PrimaryPhoneNumberFormatted
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.PhoneNumbers != null)
          {
            if (Model.ContactData.PhoneNumbers.Count != 0)
            {
              // Emptiness is tested on the raw Number, but the formatted form is returned.
              if (!string.IsNullOrEmpty(Model.ContactData.PhoneNumbers[Model.ContactData.PrimaryPhoneNumberId].Number))
                return Model.ContactData.PhoneNumbers[Model.ContactData.PrimaryPhoneNumberId].FormattedNumber;
            }
          }
        }
        return string.Empty;
      }
    }

    [TemplateEngineSourceAttribute("PhoneNumbers")]
    public string PhoneNumbers
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.PhoneNumbers != null)
          {
            int count = Model.ContactData.PhoneNumbers.Count;

            if (!count.Equals(0))
            {
              // Only the first entry is checked: if its number is empty the whole result is empty
              // even when later entries have numbers.
              if (!string.IsNullOrEmpty(Model.ContactData.PhoneNumbers[0].Number))
              {
                string returnNumbers = string.Empty;

                foreach (PhoneNumber number in Model.ContactData.PhoneNumbers)
                {
                  returnNumbers += number.FormattedNumber + "\n";
                }
                return returnNumbers;
              }
            }
          }
        }
        return string.Empty;
      }
    }

    public IEnumerable<string> PhoneNumberStringEnumerable
    {
      // Lazy LINQ projection re-run on every enumeration; it needs Model, ContactData and the
      // phone list to be non-null.
      get { return Model.ContactData.PhoneNumbers.Select(number => number.FormattedNumber); }
    }

    [TemplateEngineSourceAttribute("PrimaryAddress")]
    public string PrimaryAddressString
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.Addresses != null)
          {
            int count = Model.ContactData.Addresses.Count;

            // Delegates to the model's own primary address and its string form once at least one
            // address exists.
            if (!count.Equals(0))
              return Model.ContactData.PrimaryAddress.ToString();
          }
        }
        return string.Empty;
      }
      set
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.Addresses != null)
          {
            // A non-empty list renames the entry at PrimaryAddressId; an empty one resets the id
            // to 0 first so it points at the address added next.
            if (Model.ContactData.Addresses.Count != 0)
              Model.ContactData.Addresses[Model.ContactData.PrimaryAddressId].DisplayName = value;
            else
            {
              Model.ContactData.PrimaryAddressId = 0;
              Model.ContactData.Addresses.Add(new Address { DisplayName = value});
            }
          }

        }
      }
    }

    public Address PrimaryAddress
    {
      get
      {
        // Reading has a side effect: an empty list gets a blank Address so a non-null entry can
        // always be returned, which Country relies on.
        if (Model.ContactData.Addresses.Count == 0)
        {
          Model.ContactData.PrimaryAddressId = 0;
          Model.ContactData.Addresses.Add(new Address());
        }

        return Model.ContactData.Addresses[Model.ContactData.PrimaryAddressId];
      }
    }

    public int PrimaryAddressIndex
    {
      get { return Model.ContactData.PrimaryAddressId; }
      // No range check; the getters that index with PrimaryAddressId throw if it is set outside
      // the address list.
      set
      {
        Model.ContactData.PrimaryAddressId = value;
      }
    }

    [TemplateEngineSourceAttribute("Addresses")]
    public string Addresses
    {
      get
      {
        if (Model?.ContactData != null)
        {
          if (Model.ContactData.Addresses != null)
          {
            int count = Model.ContactData.Addresses.Count;
            if (!count.Equals(0))
            {
              string returnAddresses = string.Empty;

              foreach (Address address in Model.ContactData.Addresses)
              {
                // Each address uses its string form followed by a newline.
                returnAddresses += address + "\n";
              }
              return returnAddresses;
            }
          }
        }
        return string.Empty;
      }
    }

    public List<Address> AddressList
    {
      get { return Model.ContactData.Addresses; }
    }

    [TemplateEngineSourceAttribute("Country")]
    public string Country
    {
      // Goes through PrimaryAddress, so reading it can add a blank address; the Country of that
      // address must be non-null.
      get { return PrimaryAddress.Country.Name; }
    }

    public string Notes
    {
      get { return Model.Notes; }
      set { Model.Notes = value; }
    }



    public string LookedUpBy
    {
      // A null lookup source is reported as an empty string.
      get { return Model.LookedUpBy ?? string.Empty; }
    }






    /// <summary>
    /// The display name ( firstname, lastname )
    /// </summary>
    public string DisplayName
    {
      // E.g. "Ann" and "Lee" give "Ann, Lee"; the invariant format provider does not change string
      // arguments.
      get { return (Model != null) ? string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}, {1}", Model.FirstName, Model.LastName) : string.Empty; }
    }

    /// <summary>
    /// On cloning complete
    /// </summary>
    /// <param name="pArgs">arguments</param>
    public void OnCloningComplete(EventArgs pArgs)
    {
      // Unsubscribing first pairs with the subscription made in CancelEdit, so each cancel
      // forwards at most one completion.
      Model.CloningComplete -= OnCloningComplete;
      // Skips raising when nothing is subscribed.
      if (CloningComplete != null)
        CloningComplete(this, pArgs);
    }

    #region Implementation of IEditableObject
    /// <summary>
    /// Starts an editing operation.
    /// </summary>
    public void BeginEdit()
    {
      // Only the first BeginEdit of a session reaches the model; later calls just keep the flag
      // set.
      if (!m_Editing)
        Model.BeginEdit();

      // Now editing is in progress.
      m_Editing = true;

    }

    /// <summary>
    /// Ends an editing operation.
    /// </summary>
    public void CancelEdit()
    {
      if (!m_Editing)
        return;

      // Subscribed before the model cancels, so a completion raised during CancelEdit still
      // reaches OnCloningComplete.
      Model.CloningComplete += OnCloningComplete;

      Model.CancelEdit();

      m_Editing = false;
    }

    /// <summary>
    ///Ends an editing operation. 
    /// </summary>
    public void EndEdit()
    {
      if (!m_Editing)
        return;

      Model.EndEdit();

      m_Editing = false;

      // Raises a change for Model as a whole once the model has committed its edit.
      OnPropertyChanged(() => Model);
    }
    #endregion


    /// <summary>
    /// Checks if picked contact is available
    /// </summary>
    /// <returns>true/false</returns>
    public bool IsContactDataValid()
    {

      // Both a name and a primary phone number are required.
      return IsNameValid() && IsNumberValid();

    }


    public bool IsNameValid()
    {
      // Any one of last name, first name or company name is enough.
      return (!string.IsNullOrEmpty(LastName) ||
              !string.IsNullOrEmpty(FirstName) ||
              !string.IsNullOrEmpty(CompanyName));
    }

    public bool IsNumberValid()
    {
      // Relies on the PrimaryPhoneNumber getter, so an empty primary entry fails even if other
      // numbers exist.
      return !string.IsNullOrEmpty(PrimaryPhoneNumber);
    }

  }
}
