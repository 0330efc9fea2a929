using System.Windows;

namespace Jam.UI.TaskDialogs
{
    /// <summary>
    /// Interaction logic for TaskDialogWindow.xaml
    /// </summary>
    public partial class TaskDialogWindow
    {
        #region Constructor
        /// <summary>
        /// The XAML names this window "Window", so that field refers to the instance itself.
        /// </summary>
        public TaskDialogWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
