/*
 * Lets markup bind a command that runs when Enter is pressed on an element. Setting the attached
 * Command property finds or creates one EnterKeyCommandBehavior in the element's Interaction
 * behaviors and hands it the new command. The behavior listens to PreviewKeyDown and runs that
 * command.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Jam.UI.AttachedProperties
{
	public static class EnterKey
	{
		#region Command attached property

		public static readonly DependencyProperty cCommandProperty =
			DependencyProperty.RegisterAttached(
				"Command",
				typeof (ICommand),
				typeof (EnterKey),
				new FrameworkPropertyMetadata(OnCommandChanged));

		[AttachedPropertyBrowsableForType(typeof (UIElement))]
		public static ICommand GetCommand(UIElement pUIElement)
		{
			return pUIElement.GetValue(cCommandProperty) as ICommand;
		}

		[AttachedPropertyBrowsableForType(typeof (UIElement))]
		public static void SetCommand(UIElement pUIElement, ICommand pValue)
		{
			pUIElement.SetValue(cCommandProperty, pValue);
		}

		#endregion

		#region EnterKeyCommandBehavior attached property

		public static readonly DependencyProperty cEnterKeyCommandBehavior =
			DependencyProperty.RegisterAttached(
				"EnterKeyCommandBehavior",
				typeof (EnterKeyCommandBehavior),
				typeof (EnterKey));

		#endregion

		#region On Command event changed

		public static void OnCommandChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEvent)
		{
			var lUIElement = pDependencyObject as UIElement;
			if (lUIElement == null)
			{
				return;
			}

			var lBehaviorCollection = Interaction.GetBehaviors(lUIElement);
			EnterKeyCommandBehavior lEnterKeyCommandBehavior = null;
			// Single throws if more than one EnterKeyCommandBehavior is present, so this path
			// expects at most one per element.
			if (lBehaviorCollection.Any(b => b is EnterKeyCommandBehavior))
			{
				lEnterKeyCommandBehavior = lBehaviorCollection.Single(b => b is EnterKeyCommandBehavior) as EnterKeyCommandBehavior;
			}
			if (lEnterKeyCommandBehavior == null)
			{
				lEnterKeyCommandBehavior = new EnterKeyCommandBehavior(lUIElement);
				lBehaviorCollection.Add(lEnterKeyCommandBehavior);
			}

			// Clearing the property to null keeps the behavior attached, but OnPreviewKeyDown then
			// does nothing.
			lEnterKeyCommandBehavior.Command = pEvent.NewValue as ICommand;
		}

		#endregion
	}

	internal class EnterKeyCommandBehavior : Behavior<UIElement>
	{
		private readonly UIElement m_UIElement;

		public ICommand Command { get; set; }

		public EnterKeyCommandBehavior(UIElement pUIElement)
		{
			m_UIElement = pUIElement;
			// The handler is hooked here in the constructor, so the key watching starts as soon as
			// the behavior is created.
			m_UIElement.PreviewKeyDown += OnPreviewKeyDown;
		}

		private void OnPreviewKeyDown(object pSender, KeyEventArgs pKeyEventArgs)
		{
			if (pKeyEventArgs.Key != Key.Return)
			{
				return;
			}

			// The command always gets a null parameter. The key event is not marked handled, so it
			// keeps routing.
			if (this.Command != null && this.Command.CanExecute(null))
			{
				this.Command.Execute(null);
			}
		}
	}
}
