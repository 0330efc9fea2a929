namespace SmartCallMonitorApplication.Core.ViewModelBase
{
    using System.ComponentModel;

    /// <summary>
    ///     IViewModel defines an interface for a ViewModel
    /// </summary>
    /// <typeparam name="TModel"> the data model. </typeparam>
    public interface IViewModel<TModel>
    {
        /// <summary>
        ///     Gets or sets data model applying the MVVM Pattern.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        TModel Model { get; set; }
    }
}
