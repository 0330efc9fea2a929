/*
 * An attached boolean property that, when set true on a Hyperlink, makes the link open its target
 * through the shell with the "open" verb and marks the navigation handled. Setting it false
 * removes that behaviour. The static constructor registers the property, so it exists before any
 * getter or setter runs.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Jam.UI.AttachedProperties
{
    public static class HyperlinkExecution
    {
        public static readonly DependencyProperty cDefaultExecutionProperty;

        public static bool GetDefaultExecution(DependencyObject obj)
		{
			return (bool)obj.GetValue(cDefaultExecutionProperty);
        }

        public static void SetDefaultExecution(DependencyObject obj, bool value)
		{
			obj.SetValue(cDefaultExecutionProperty, value);
        }

        private static void OnDefaultExecutionChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            Hyperlink hl = sender as Hyperlink;
            if (hl == null)
            {
                return;
            }

            // Each true value adds one subscription and each false removes one, so repeated true
            // values stack.
            if ((bool)args.NewValue)
            {
                hl.RequestNavigate += Hyperlink_RequestNavigate;
            }
            else
            {
                hl.RequestNavigate -= Hyperlink_RequestNavigate;
            }
        }

        static void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // AbsoluteUri requires an absolute Uri, so relative NavigateUri values are not
            // supported here.
            ProcessStartInfo psi = new ProcessStartInfo(e.Uri.AbsoluteUri);
			psi.Verb = "open";
			Process.Start(psi);
            e.Handled = true;
        }

        static HyperlinkExecution()
        {
            cDefaultExecutionProperty = DependencyProperty.RegisterAttached("DefaultExecution", typeof(bool), typeof(HyperlinkExecution), new UIPropertyMetadata(false, OnDefaultExecutionChanged));
        }
    }
}
