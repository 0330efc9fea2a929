namespace SmartCallMonitorApplication.GUI.MainWindow.Slider.ContactSlider
{
    using System.Windows.Controls;

    /// <summary>
    /// A view for editing contacts.
    /// </summary>
    public partial class ContactEditorlView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactEditorlView"/> class.
        /// </summary>
        public ContactEditorlView()
        {
            // Loads the compiled XAML layout; named child elements stay null until this call
            // returns.
            this.InitializeComponent();
        }
    }
}
