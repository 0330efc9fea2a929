namespace SmartCallMonitorApplication.GUI.MainWindow.Slider
{
    using SmartCallMonitorApplication.Core.ViewModelBase;

    /// <summary>
    /// The common base of the view models behind the two slide-in side panels of the main window:
    /// the phone slider and the contact editor slider.
    /// </summary>
    public abstract class SliderViewModelBase : ViewModel
    {
    }
}
