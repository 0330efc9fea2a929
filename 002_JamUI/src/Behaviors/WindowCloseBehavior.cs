/*
 * Closes the attached window when Escape is released, if CloseWithEscape is set, and when the
 * button assigned to CloseButton is clicked. OnAttached hooks the Escape handler once. The
 * property-changed callback hooks the button handler each time CloseButton receives a new Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Jam.UI.Behaviors
{
	public class WindowCloseBehavior : Behavior<Window>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			var window = AssociatedObject;
			window.KeyUp += (sender, args) =>
			{
				// CloseWithEscape is read on each key release, so setting it after attachment
				// still takes effect.
				if (args.Key == Key.Escape && CloseWithEscape)
				{
                    args.Handled = true;
                    window.Close();
                }
			};
		}

		public Button CloseButton
        {
            get { return (Button)GetValue(CloseButtonProperty); }
            set { SetValue(CloseButtonProperty, value); }
        }

	    public bool CloseWithEscape
	    {
            get { return (bool)GetValue(CloseWithEscapeProperty); }
            set { SetValue(CloseWithEscapeProperty, value); }
	    }

        public static readonly DependencyProperty CloseButtonProperty =
            DependencyProperty.Register("CloseButton", typeof(Button), typeof(WindowCloseBehavior), new FrameworkPropertyMetadata(null, OnButtonChanged));

        /// <summary>
        /// It is registered without metadata, so it defaults to false and Escape does nothing until
        /// it is set.
        /// </summary>
        public static readonly DependencyProperty CloseWithEscapeProperty =
           DependencyProperty.Register("CloseWithEscape", typeof(bool), typeof(WindowCloseBehavior));

        private static void OnButtonChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pDependencyObjectChangedArgs)
        {
            RoutedEventHandler handler = null;
            var behavior = (WindowCloseBehavior)pDependencyObject;
            // The click closes the window the behavior is attached to at the time of the click.
            var window = behavior.AssociatedObject;

            // A null value or a non-Button value hooks nothing.
            if (pDependencyObjectChangedArgs.NewValue is Button button)
               button.Click += handler ?? (handler = (s,e1) => behavior.AssociatedObject.Close());
        }
	}
}
