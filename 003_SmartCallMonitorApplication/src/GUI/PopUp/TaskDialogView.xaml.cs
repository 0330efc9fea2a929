using DevExpress.Xpf.Core;

namespace SmartCallMonitorApplication.GUI.PopUp
{
    /// <summary>
    /// Code behind of <see cref="TaskDialog"/>.
    /// </summary>
    public partial class TaskDialogView : DXWindow
    {
        /// <summary>
        /// Returns the <see cref="TaskDialogViewModel"/> assigned to the DataContext of the <see cref="TaskDialog"/> control.
        /// </summary>
        public TaskDialogViewModel ViewModel
        {
            // Returns null when the DataContext is missing or is not a TaskDialogViewModel, so
            // callers must set the DataContext before reading this.
            get { return DataContext as TaskDialogViewModel; }
        }

        public TaskDialogView()
        {
            InitializeComponent();
        }
    }
}
