/*
 * Base for view-model adapters that wrap a model object and expose its data as bindable
 * properties. Replacing the model compares every public instance property before and after the
 * swap. It raises a change notification only for properties whose value differs, and then one for
 * Model itself.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Jam.Observables;
using SmartCallMonitorApplication.Core.ModelBase;

namespace SmartCallMonitorApplication.Core.ViewModelAdapterBase
{
	[Serializable]
	public class AdapterBase<TModel> : ObservableObject where TModel : Model
	{
		private TModel m_Model;

		public String Id { get; set; }

		[Browsable(false)]
		[Bindable(false)]
		public TModel Model
		{
			get { return m_Model; }

			set
			{
				if (Model == value)
				{
					return;
				}

				var propertyInfoes = GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

				// ToList reads all values before m_Model changes, and it keeps them in
				// propertyInfoes order so the enumerator stays paired with the loop below.
				var oldProperties = (from p in propertyInfoes
									select p.GetValue(this, null)).ToList().GetEnumerator();

				m_Model = value;
				foreach (var property in propertyInfoes)
				{
					oldProperties.MoveNext();

					var old = oldProperties.Current;
					var current = property.GetValue(this, null);

					if (old == null && current == null)
					{
						continue;
					}

					// A null on only one side counts as a change; otherwise Equals decides.
					if (old == null || current == null)
					{
						OnPropertyChanged(property.Name);

						continue;
					}

					if (old.Equals(current))
					{
						continue;
					}

					OnPropertyChanged(property.Name);
				}

				OnPropertyChanged(() => Model);
			}
		}

		/// <summary>
		/// Setting the field directly raises no notifications during construction.
		/// </summary>
		protected AdapterBase(TModel pModel)
		{
			m_Model = pModel;
		}
	}
}
