/*
 * A user control that holds a dialog's title, message text, escape-key command and owning window
 * as dependency properties, so XAML can bind and style them. It has no behaviour of its own beyond
 * storing these values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SmartCallMonitorApplication.GUI.Controls
{
    public class DialogControl : UserControl
    {
        public static DependencyProperty WindowTitleProperty =
            DependencyProperty.Register("WindowTitle", typeof(string), typeof(DialogControl));

        public static DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(DialogControl));

        public static DependencyProperty EscapeButtonCommandProperty =
            DependencyProperty.Register("EscapeButtonCommand", typeof(ICommand), typeof(DialogControl));

        public static DependencyProperty ParentWindowProperty =
            DependencyProperty.Register("ParentWindow", typeof(Window), typeof(DialogControl));

        public string WindowTitle
        {
            get { return (string)GetValue(WindowTitleProperty); }
            set { SetValue(WindowTitleProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Only stored here; the control never invokes this command, so something else must bind it
        /// to the escape key or a button.
        /// </summary>
        public ICommand EscapeButtonCommand
        {
            get { return (ICommand)GetValue(EscapeButtonCommandProperty); }
            set { SetValue(EscapeButtonCommandProperty, value); }
        }

        /// <summary>
        /// Holds a reference to the owning window so bindings inside the dialog can reach it.
        /// </summary>
        public Window ParentWindow
        {
            get { return (Window)GetValue(ParentWindowProperty); }
            set { SetValue(ParentWindowProperty, value); }
        }
    }
}
