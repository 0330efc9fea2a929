/*
 * Opens a help web page, whose address comes from the application resources, when the user
 * releases F12 with Alt held in the attached window.
 */
using System.Windows;
using System.Windows.Input;
using Jam.IO;
using Jam.UI.Properties;
using System.Windows.Interactivity;

namespace Jam.UI.Behaviors
{
	public class OpenRemoteHelpWebPageBehavior : Behavior<Window>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			var window = AssociatedObject;
			window.KeyUp += (sender, args) =>
			{
				// With Alt held, WPF reports the key in SystemKey rather than Key.
				if (args.SystemKey == Key.F12 && (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
				{
					Files.ExecUrl(Resources.OpenRemoteHelpWebPageBehaviorUrl);
					args.Handled = true;
				}
			};
		}
	}
}
