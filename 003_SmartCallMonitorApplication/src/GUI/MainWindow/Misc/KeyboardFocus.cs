/*
 * Attached properties that move keyboard focus from XAML: IsFocused focuses the element it is set
 * on when it turns true, while FocusOnLoaded and FocusOnVisible name another element to focus once
 * the owner raises Loaded or becomes visible. Each works through a property-changed callback given
 * in its metadata, which either focuses at once or hooks an event on the owner. The callbacks cast
 * the owner, so it must be a UIElement for IsFocused and a FrameworkElement for the other two.
 */
using System.Windows;
using System.Windows.Input;

namespace SmartCallMonitorApplication.GUI.MainWindow.Misc
{
    // ReSharper disable InconsistentNaming
    public static class KeyboardFocus
    {
        public static readonly DependencyProperty FocusOnLoadedProperty = DependencyProperty.RegisterAttached(
            "FocusOnLoaded",
            typeof (FrameworkElement),
            typeof (KeyboardFocus),
            new PropertyMetadata(FocusOnLoadedSetCallback));

        public static readonly DependencyProperty FocusOnVisibleProperty = DependencyProperty.RegisterAttached(
            "FocusOnVisible",
            typeof (FrameworkElement),
            typeof (KeyboardFocus),
            new PropertyMetadata(FocusOnVisibleSetCallback));

        /// <summary>
        /// Default is false, so a first set to true is a change and focuses; the callback runs only
        /// on changes, so focusing again needs a reset to false first.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused",
                                                typeof (bool),
                                                typeof (KeyboardFocus),
                                                new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uie = (UIElement) d;
            if ((bool) e.NewValue)
                Keyboard.Focus(uie); // Don't care about false values.
        }

        public static void SetFocusOnLoaded(UIElement element, FrameworkElement value)
        {
            element.SetValue(FocusOnLoadedProperty, value);
        }

        public static FrameworkElement GetFocusOnLoaded(UIElement element)
        {
            return (FrameworkElement) element.GetValue(FocusOnLoadedProperty);
        }

        public static void SetFocusOnVisible(UIElement element, FrameworkElement value)
        {
            element.SetValue(FocusOnVisibleProperty, value);
        }

        public static FrameworkElement GetFocusOnVisible(UIElement element)
        {
            return (FrameworkElement) element.GetValue(FocusOnVisibleProperty);
        }

        private static void FocusOnLoadedSetCallback(DependencyObject pDependencyObject,
                                                     DependencyPropertyChangedEventArgs
                                                         pDependencyPropertyChangedEventArgs)
        {
            var frameworkElement = (FrameworkElement) pDependencyObject;
            // Reads back the value just assigned; clearing the property to null hooks nothing.
            FrameworkElement target = GetFocusOnLoaded(frameworkElement);
            if (target == null)
                return;

            // Focus is deferred to the owner's Loaded event; the lambda keeps the target from this
            // assignment.
            frameworkElement.Loaded += (s, e) => Keyboard.Focus(target);
        }

        private static void FocusOnVisibleSetCallback(DependencyObject pDependencyObject,
                                                      DependencyPropertyChangedEventArgs
                                                          pDependencyPropertyChangedEventArgs)
        {
            var frameworkElement = (FrameworkElement) pDependencyObject;
            FrameworkElement target = GetFocusOnVisible(frameworkElement);
            if (target == null)
                return;

            // Only a change to visible focuses the target, for example Collapsed to Visible;
            // hiding the owner leaves focus where it is.
            frameworkElement.IsVisibleChanged += (s, e) =>
                {
                    bool value = (bool) e.NewValue;
                    if (value)
                        Keyboard.Focus(target);
                };
        }
    }
    // ReSharper restore InconsistentNaming
}
