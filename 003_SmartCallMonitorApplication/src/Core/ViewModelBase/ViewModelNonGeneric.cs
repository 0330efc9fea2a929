using System;
using Jam.Observables;

namespace SmartCallMonitorApplication.Core.ViewModelBase
{
    /// <summary>
    /// Base of the program's view models: it raises the change notifications
    /// (OnPropertyChanged by name or by property expression) that bound views listen to.
    /// </summary>
    [Serializable]
    public abstract class ViewModel : ObservableObject
    {
    }
}
