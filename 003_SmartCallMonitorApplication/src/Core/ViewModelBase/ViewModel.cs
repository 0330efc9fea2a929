using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SmartCallMonitorApplication.Core.ViewModelBase
{
    /// <summary>
    /// Base for view models that wrap one model; equality and hash code are taken from the wrapped
    /// model.
    /// </summary>
    [Serializable]
    public abstract class ViewModel<TModel> : ViewModel, IViewModel<TModel> where TModel : class
    {
        #region Variables

        private TModel m_Model;

        #endregion

        #region Properties

        public string InterfaceID { get; set; }

        [Browsable(false)]
        [Bindable(false)]
        public TModel Model
        {
            get { return m_Model; }

            set
            {
                // Assigning the same reference returns early, so no change notifications are
                // raised.
                if (Model == value)
                    return;

                TModel previousModel = m_Model;
                //// Notify change in the properties
                foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Notify change of this property
                    m_Model = previousModel;
                    object oldValue = property.GetValue(this, null);
                    m_Model = value;
                    object newValue = property.GetValue(this, null);

                    // Notify if there is a change in the value
                    if (oldValue == null || newValue == null || !oldValue.Equals(newValue))
                    {
                        OnPropertyChanged(property.Name);
                    }
                }

                // The field is set before the Model notification so listeners read the new model.
                m_Model = value;
                //Notify the change in the model
                OnPropertyChanged(() => Model);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Sets the field directly, so construction raises no change notifications.
        /// </summary>
        protected ViewModel(TModel pModel)
        {
            m_Model = pModel;
        }
        #endregion

        #region Overriden Functions

        /// <summary>
        /// Get the hash code of the Model
        /// </summary>
        /// <returns>Hashcoded Value from the Model</returns>
        public override int GetHashCode()
        {
            // A view model with no model hashes to -1, so all such instances share one bucket.
            return (Model != null) ? Model.GetHashCode() : -1;
        }

        /// <summary>
        /// Comparison between the Model to truly check reference.
        /// </summary>
        /// <param name="pObj">Object base</param>
        /// <returns>true if reference points that same object</returns>
        public override bool Equals(object pObj)
        {
            // Only objects implementing IViewModel<TModel> can compare equal; anything else gives
            // false.
            var viewModel = pObj as IViewModel<TModel>;

            return viewModel != null && Equals(viewModel);
        }
        #endregion
    }
}
