/*
 * Wraps an Address model for data binding. Each property reads from the model, with a fallback
 * when no model is set, and writes through to it while raising a change notification. The
 * edit-transaction calls are forwarded to the model, and a flag makes sure that nested begin calls
 * start only one transaction.
 */
using System;
using System.ComponentModel;
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.Core.ViewModelAdapterBase;
using SmartCallMonitorApplication.Models.ContactData;

namespace SmartCallMonitorApplication.Adapter
{
	[Serializable]
	public class AddressAdapter : AdapterBase<Address>, IEditableObject
	{
		private Boolean m_Editing;
        public Boolean CreatedNew;

		public AddressAdapter(Address pModel)
			: base(pModel)
		{
		}

		public String Street
		{
			get { return Model != null ? Model.Street : String.Empty; }

			set
			{
				if (Model == null)
				{
					// Assigning through the base Model setter raises notifications for every
					// property whose value now differs from its fallback, not just the one being
					// set.
					Model = new Address();
				}

				Model.Street = value;
				OnPropertyChanged(() => Street);
			}
		}

		public String PostalCode
		{
			get { return Model != null ? Model.PostalCode : String.Empty; }

			set
			{
				if (Model == null)
				{
					Model = new Address();
				}

				Model.PostalCode = value;
				OnPropertyChanged(() => PostalCode);
			}
		}

		public String City
		{
			get { return Model != null ? Model.City : String.Empty; }

			set
			{
				if (Model == null)
				{
					Model = new Address();
				}

				Model.City = value;
				OnPropertyChanged(() => City);
			}
		}

		public String Country
		{
			get { return Model != null ? Model.Country.Name : String.Empty; }

			set
			{
				if (Model == null)
				{
					Model = new Address();
				}

				Model.Country.Name = value;
				OnPropertyChanged(() => Country);
			}
		}

		public AddressType Type
		{
			get { return Model != null ? Model.Type : AddressType.Misc; }

			set
			{
				if (Model == null)
				{
					Model = new Address();
				}

				Model.Type = value;
				OnPropertyChanged(() => Type);
			}
		}

		/// <summary>
		/// Type is not checked, so an address that has only a type set still counts as empty.
		/// </summary>
		public Boolean IsEmpty
		{
			get
			{
				return Street.IsNullOrEmpty() &&
				       City.IsNullOrEmpty() &&
				       PostalCode.IsNullOrEmpty() &&
				       Country.IsNullOrEmpty();
			}
		}

		/// <summary>
		/// Repeated calls while editing are ignored, so the model receives only the first BeginEdit
		/// of a session until CancelEdit or EndEdit clears the flag.
		/// </summary>
		public void BeginEdit() 
        { 
            if (m_Editing == false) 
            {
				Model.BeginEdit();
            } 

            m_Editing = true; 
        } 
         
        public void CancelEdit() 
        { 
             // The call is forwarded only when an edit is open, and the flag is reset either way,
             // so a stray cancel does nothing to the model.
             if (m_Editing == true)
             {
                 Model.CancelEdit();
             }

            m_Editing = false; 
        } 
         
        public void EndEdit() {
            if (m_Editing == true)
            {
				Model.EndEdit();
            }
            m_Editing = false; 
        }

        public override String ToString()
        {
            return Model.ToString();
        }
	}
}
