/*
 * Code-behind for a dialog control that exposes an OK command, a cancel command and an input
 * string as WPF dependency properties, so markup or a view model can bind commands in and read or
 * set the text. The static constructor registers all three once for the type before any instance
 * exists. The CLR properties only forward to GetValue and SetValue.
 */
namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    using System.Windows;
    using System.Windows.Input;
    using SmartCallMonitorApplication.GUI.Controls;

    public partial class RedirectCallDialogView : DialogControl
    {
        public static DependencyProperty OkCommandProperty;
        public static DependencyProperty CancelCommandProperty;

        public static DependencyProperty InputStringProperty;

        static RedirectCallDialogView()
        {
            // Each registered name must match its wrapper property's name, because XAML and
            // bindings find the property by that registered name and skip the wrapper.
            OkCommandProperty = DependencyProperty.Register("OkCommand", typeof(ICommand), typeof(RedirectCallDialogView));
            CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(RedirectCallDialogView));

            InputStringProperty = DependencyProperty.Register("InputString", typeof(string), typeof(RedirectCallDialogView));
        }

        public RedirectCallDialogView()
        {
            InitializeComponent();
        }

        public ICommand OkCommand
        {
            get { return (ICommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }
        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public string InputString
        {
            get { return (string)GetValue(InputStringProperty); }
            set { SetValue(InputStringProperty, value); }
        }
    }
}
