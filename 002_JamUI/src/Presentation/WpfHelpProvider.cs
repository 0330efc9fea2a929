using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Jam.UI.Presentation
{
	[Obsolete("Use HelpProvider instead (03.12.15)")]
	public static class WpfHelpProvider
	{
		private const string cWpfPropertyName = "TopicName";

		public static readonly DependencyProperty cHelpTopicProperty;
		
		private static string m_HelpFile;

		/// <summary>
		/// Getter for the HelpFile.
		/// Throws an <see cref="ArgumentException"/> if there is no help file.
		/// </summary>
		public static string HelpFile
		{
			get
			{
				// Throw an error if the help file is not set.
				if (string.IsNullOrEmpty(m_HelpFile))
				{
					throw new ArgumentException("Help file is not yet set.");
				}

				return m_HelpFile;
			}

			set
			{
				// The result of this check is discarded, so a path to a missing file is still
				// stored.
				File.Exists(value);

				m_HelpFile = value;
			}
		}

		static WpfHelpProvider()
		{
			cHelpTopicProperty = DependencyProperty.RegisterAttached(
											   cWpfPropertyName, typeof(string), typeof(WpfHelpProvider));

			// Connect the key F1 for the whole framework element.
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
				new CommandBinding(ApplicationCommands.Help, ShowHelpExecuted, ShowHelpCanExecute));
		}
		
		/// <summary>
		/// Getter for the help topic.
		/// </summary>
		/// <returns>
		/// The assigned <see cref="DependencyProperty"/> value.
		/// </returns>
		public static string GetTopicName(DependencyObject pDependencyObject)
		{
			return (string)pDependencyObject.GetValue(cHelpTopicProperty);
		}

		/// <summary>
		/// Setter for the help topic.
		/// </summary>
		public static void SetTopicName(DependencyObject pDependencyObject, string pValue)
		{
			pDependencyObject.SetValue(cHelpTopicProperty, pValue);
		}

		/// <summary>
		/// Opens the table of contents of the configured help file.
		/// </summary>
		public static void ShowHelpTableOfContents()
		{
			// Show the whole help.
			System.Windows.Forms.Help.ShowHelp(null, m_HelpFile, System.Windows.Forms.HelpNavigator.TableOfContents);
		}

		/// <summary>
		/// Opens the help topic of the element and the help file.
		/// </summary>
		public static void ShowHelpTopic(DependencyObject pOriginElement)
		{
			DependencyObject lElement = pOriginElement;
			String lHelpTopic = null;

			// Walks up the logical tree until an element with a topic is found, since this
			// property is not inherited.
			while (lElement != null)
			{
				lHelpTopic = WpfHelpProvider.GetTopicName(lElement);
				if (lHelpTopic != null)
				{
					break;
				}
				lElement = LogicalTreeHelper.GetParent(lElement);
			}

			// No element on the path to the root has a topic, so the contents page is shown.
			if (lHelpTopic == null)
			{
				// there is no property set => show table of contents
				System.Windows.Forms.Help.ShowHelp(null, m_HelpFile,
					System.Windows.Forms.HelpNavigator.TableOfContents);
				return;
			}

			ShowHelpTopic(lHelpTopic);
		}

		/// <summary>
		/// Opens the given <paramref name="pHelpTopic"/> and the help file.
		/// </summary>
		/// <param name="pHelpTopic">Name of the topic to show. This is the same
		/// name as shown in the navigation tree in the help system
		/// and is usually the name of the HTML file in the help file.</param>
		public static void ShowHelpTopic(string pHelpTopic)
		{
			// sometimes somebody use a dot as the last character for
			// some reasons, this really confuses the help processor and it
			// then does not anything => what just may be hard to find out
			// => trim the last dot if it is a dot
			if (pHelpTopic.EndsWith(".", StringComparison.Ordinal))
			{
				pHelpTopic = pHelpTopic.Substring(0,
					pHelpTopic.Length - 1);
			}

			// The extension check runs on the original text, so a name that contains ".html"
			// anywhere, not only at the end, gets no extension added.
			pHelpTopic = pHelpTopic.Replace(" ", "_").Replace("\\", "_").Replace("/", "_").Replace(":", "_").Replace(
				"*", "_")
				.Replace("?", "_")
				.Replace("\"", "_")
				.Replace(">", "_")
				.Replace("<", "_")
				.Replace("|", "_")
				.Replace("-", "_") +
				// if the origin element does not use the HTML extension
				// in the help topic name we add it manually
				(pHelpTopic.IndexOf(".html", StringComparison.OrdinalIgnoreCase)
					== -1 ? ".html" : String.Empty);

			System.Windows.Forms.Help.ShowHelp(null, m_HelpFile,
				System.Windows.Forms.HelpNavigator.Topic, pHelpTopic);
		}

		private static void ShowHelpCanExecute(object pSender,
			CanExecuteRoutedEventArgs pEvent)
		{
			FrameworkElement lElement = pSender as FrameworkElement;

			// the help button shall be enabled as soon as there is any value to
			// display
			if (WpfHelpProvider.GetTopicName(lElement) != null)
			{
				pEvent.CanExecute = true;
			}
		}

		private static void ShowHelpExecuted(object pSender,
			ExecutedRoutedEventArgs pEvent)
		{
			// Uses only the sender's own topic; a null topic is passed straight to the string
			// overload.
			ShowHelpTopic(GetTopicName(pSender as FrameworkElement));
		}
	}
}
