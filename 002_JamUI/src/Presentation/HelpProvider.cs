using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Diagnostics;
using System.IO;
using Jam.IO;
using Jam.JamUtilsCore;

namespace Jam.UI.Presentation
{
	/// <summary>
	/// Central class to simplify context-sensitive and on-demand utilizing of the help system.
	/// </summary>
	/// <remarks>Use 'ContextSensitive' as command parameter to use the help system context sensitive.</remarks>
	public static class HelpProvider
	{
		private const string cContextSensitive = "ContextSensitive";
		private const string cPdf = "PDF";
		private const string cTableOfContents = "TOC";

		/// <summary>
		/// Characters that the topic file names never contain; each match is replaced by an
		/// underscore, so "Edit/Copy Item" becomes "Edit_Copy_Item".
		/// </summary>
		private static readonly Regex cEscapeRegex = new Regex("[ /\\\\:*?\"<>|-]", RegexOptions.Compiled);

		/// <summary>
		/// The topic name property to navigate to by default. Usually initialized to <b>TOC</b> (entry point of the help system).
		/// </summary>
		private static readonly DependencyProperty cTopicNameProperty = DependencyProperty.RegisterAttached("TopicName", typeof(string), typeof(HelpProvider), new FrameworkPropertyMetadata(cTableOfContents) { Inherits = true });

		/// <summary>
		/// The path to the help file to use.
		/// </summary>
		public static string HelpFilePath { get; set; }

		/// <summary>
		/// The path to the PDF help file to use.
		/// </summary>
		public static string PdfHelpFilePath { get; set; }

		/// <summary>
		/// Initializes the help provider to handle the <see cref="ApplicationCommands.Help"/> command.
		/// Also tries to set the help file paths to pre-configured file names (overridable with the <see cref="HelpFilePath"/> and <see cref="PdfHelpFilePath"/> properties).
		/// </summary>
		public static void Initialize()
		{
			// Registered on FrameworkElement as a class binding, so F1 reaches ShowHelp from any
			// element without per-window bindings.
			CommandManager.RegisterClassCommandBinding(
				  typeof(System.Windows.FrameworkElement), new CommandBinding(ApplicationCommands.Help, ShowHelp));
			// Runs after the binding, so a missing help file leaves the paths null and the failure
			// shows up only when help is actually requested.
			SetHelpFilePaths();
		}

		private static DependencyObject GetFocusedElement(DependencyObject pDependencyObject)
		{
			var window = Window.GetWindow(pDependencyObject);
			return FocusManager.GetFocusedElement(window) as DependencyObject;
		}

		public static string GetTopicName(DependencyObject pDependencyObject)
		{
			return (string)pDependencyObject.GetValue(cTopicNameProperty);
		}

		public static void SetTopicName(DependencyObject pDependencyObject, string pValue)
		{
			pDependencyObject.SetValue(cTopicNameProperty, pValue);
		}

		private static void SetHelpFilePaths()
		{
			var assemblyPath = Paths.GetExecutingAssemblyPath();
			var product = CoreObject.Product;
			var fileName = product + ".chm";
			var pdffileName = product + ".pdf";
			// Looks next to the executing assembly first, then one directory above it; returns
			// null when neither location holds the file.
			Func<string, string> fileCheck = pFileName =>
			{
				var filePath = Path.Combine(assemblyPath, pFileName);
				if (File.Exists(filePath))
				{
					return filePath;
				}
				filePath = Path.Combine(assemblyPath, "..", pFileName);
				if (File.Exists(filePath))
				{
					return filePath;
				}
				return null;
			};
			HelpFilePath = fileCheck(fileName);
			PdfHelpFilePath = fileCheck(pdffileName);
		}

		private static void ShowHelp(object pSender, ExecutedRoutedEventArgs pEvent)
		{
			// Only dependency objects carry a topic name; any other sender is ignored.
			DependencyObject dependencyObject = pSender as DependencyObject;
			if (dependencyObject == null)
			{
				return;
			}
			String parameter = pEvent.Parameter as string;
			if (String.IsNullOrEmpty(parameter))
			{
				ShowHelpTopic(dependencyObject);
				return;
			}
			// The focused element is looked up in the sender's window, so the topic follows
			// keyboard focus rather than the element the command was raised on.
			if (parameter.Equals(cContextSensitive))
			{
				DependencyObject focusedElement = GetFocusedElement(dependencyObject);
				ShowHelpTopic(focusedElement ?? dependencyObject);
				return;
			}
			if (parameter.Equals(cPdf))
			{
				ShowPdfHelp();
				return;
			}
			// Any other parameter text is taken as a literal topic name.
			ShowHelpTopic(parameter);
		}

		public static void ShowHelpTableOfContents()
		{
			if (String.IsNullOrEmpty(HelpFilePath))
			{
				throw new InvalidOperationException("Help file not configured. HelpFilePath property must be set first.");
			}
			System.Windows.Forms.Help.ShowHelp(null, HelpFilePath, HelpNavigator.TableOfContents);
		}

		public static void ShowHelpTopic(DependencyObject pDependencyObject)
		{
			if (pDependencyObject == null)
			{
				throw new ArgumentNullException("pDependencyObject");
			}
			String helpTopic = GetTopicName(pDependencyObject);
			// The default inherited value means no topic was assigned anywhere up the tree, so the
			// contents page is shown instead of a topic file.
			if (helpTopic.Equals(cTableOfContents, StringComparison.Ordinal))
			{
				ShowHelpTableOfContents();
				return;
			}
			ShowHelpTopic(helpTopic);
		}

		/// <summary>
		/// Shows the given <paramref name="pTopicName"/> in the help system.
		/// </summary>
		/// <param name="pTopicName">Name of the topic to show. This is the same name as shown in the navigation tree in
		/// the help system which usually corresponds to the filename in the help directory.</param>
		public static void ShowHelpTopic(String pTopicName)
		{
			if (String.IsNullOrEmpty(HelpFilePath))
			{
				throw new InvalidOperationException("Help file not configured. HelpFilePath property must be set first.");
			}
			// trim a trailing dot
			if (pTopicName.EndsWith(".", StringComparison.Ordinal))
			{
				pTopicName = pTopicName.Substring(0, pTopicName.Length - 1);
			}
			// replace all characters that are not used in the topic file names
			pTopicName = cEscapeRegex.Replace(pTopicName, "_");
			// Both ".html" and ".htm" are accepted as they are; anything else gets ".html", so
			// "Main Window" becomes "Main_Window.html".
			if (!pTopicName.EndsWith(".html", StringComparison.OrdinalIgnoreCase) &&
				!pTopicName.EndsWith(".htm", StringComparison.OrdinalIgnoreCase))
			{
				pTopicName += ".html";
			}
			System.Windows.Forms.Help.ShowHelp(null, HelpFilePath, HelpNavigator.Topic, pTopicName);
		}

		/// <summary>
		/// Shows the PDF help - if this is configured and the file is available.
		/// </summary>
		public static void ShowPdfHelp()
		{
			if (String.IsNullOrEmpty(PdfHelpFilePath))
			{
				throw new InvalidOperationException("PDF help file not configured. PdfHelpFilePath property must be set first.");
			}
			// Opens the file with whatever program the shell associates with PDF files.
			Process.Start(PdfHelpFilePath);
		}
	}
}
