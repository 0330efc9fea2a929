namespace SmartCallMonitorApplication.GUI.MainWindow.Slider.ContactSlider
{
    using System.Windows.Controls;

    /// <summary>
    /// A view for editing contacts.
    /// </summary>
    public partial class ContactEditorView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactEditorView"/> class.
        /// </summary>
        public ContactEditorView()
        {
            // Loads the compiled XAML layout; named child elements stay null until this call
            // returns.
            this.InitializeComponent();
        }
    }
}
