/*
 * Attached properties that save and restore the layout of a DevExpress DockLayoutManager. The
 * layout is kept either as an XML string in Layout, which binds two-way so the saved XML reaches
 * the source, or in a file named by LayoutPath. Setting either property restores the layout at
 * once. After the manager loads, a handler on the parent window's Closing writes the layout back.
 * Two private flag properties stop the Loaded and Closing handlers from being added again.
 * HideAllDockHints hides every dock hint while a given LayoutPanel is the drag target.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using Jam.ExtensionMethods;

namespace Jam.DevExpressComponents.AttachedProperties
{
	public static class DockLayoutManager
	{
		/// <summary>
		/// Two-way binding with the PropertyChanged trigger means that the SetLayout call in
		/// PersistLayoutToXml pushes the XML to the bound source at once, while the window is still
		/// closing.
		/// </summary>
		private static readonly DependencyProperty cLayoutProperty = DependencyProperty.RegisterAttached("Layout", typeof(string), typeof(Jam.DevExpressComponents.AttachedProperties.DockLayoutManager), new FrameworkPropertyMetadata
		{
			BindsTwoWayByDefault = true, 
			DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, 
			PropertyChangedCallback = OnLayoutPropertyChanged
		});

		private static readonly DependencyProperty cLayoutPathProperty = DependencyProperty.RegisterAttached("LayoutPath", typeof(string), typeof(Jam.DevExpressComponents.AttachedProperties.DockLayoutManager), new FrameworkPropertyMetadata(OnLayoutPathPropertyChanged));

		/// <summary>
		/// Set after the Closing handler is attached, so a second Loaded event (for example after
		/// the manager is reloaded) does not add another one.
		/// </summary>
		private static readonly DependencyProperty cIsClosingEventRegisteredProperty = DependencyProperty.RegisterAttached("IsClosingEventRegistered", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.DockLayoutManager));

		/// <summary>
		/// Set once the Loaded handler is attached. Later changes to Layout or LayoutPath still
		/// restore, but they do not subscribe to Loaded again.
		/// </summary>
		private static readonly DependencyProperty cIsLoadedEventRegisteredProperty = DependencyProperty.RegisterAttached("IsLoadedEventRegistered", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.DockLayoutManager));

		private static readonly DependencyProperty cHideAllDockHintsProperty = DependencyProperty.RegisterAttached("HideAllDockHints", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.DockLayoutManager), new PropertyMetadata(OnHideAllDockHintsChanged));

		public static bool GetHideAllDockHints(DependencyObject pDependencyObject)
		{
			return (bool)pDependencyObject.GetValue(cHideAllDockHintsProperty);
		}

		public static void SetHideAllDockHints(DependencyObject pDependencyObject, bool pValue)
		{
			pDependencyObject.SetValue(cHideAllDockHintsProperty, pValue);
		}

		public static string GetLayout(DependencyObject pDependencyObject)
		{
			return (string)pDependencyObject.GetValue(cLayoutProperty);
		}

		public static void SetLayout(DependencyObject pDependencyObject, string pLayout)
		{
			pDependencyObject.SetValue(cLayoutProperty, pLayout);
		}

		public static string GetLayoutPath(DependencyObject pDependencyObject)
		{
			return (string)pDependencyObject.GetValue(cLayoutPathProperty);
		}

		public static void SetLayoutPath(DependencyObject pDependencyObject, string pLayoutPath)
		{
			pDependencyObject.SetValue(cLayoutPathProperty, pLayoutPath);
		}

		/// <summary>
		/// Looks for the nearest DockLayoutManager among the panel's logical ancestors when the
		/// value changes, so the panel must already be inside the manager at that time. A target
		/// that is not a LayoutPanel throws.
		/// </summary>
		private static void OnHideAllDockHintsChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			var layoutPanel = pDependencyObject as LayoutPanel;
			if (layoutPanel == null) throw new InvalidOperationException("HideAllDockHints property can only be attached to LayoutPanel type.");
			DevExpress.Xpf.Docking.DockLayoutManager dockLayoutManager = layoutPanel.FindLogicalParent<DevExpress.Xpf.Docking.DockLayoutManager>();
			dockLayoutManager.ShowingDockHints += delegate(object _, ShowingDockHintsEventArgs eventArgs)
			{
				// The hints are suppressed only when the drag target is this very panel; drags
				// over other items keep their hints.
				if (Equals(eventArgs.DraggingTarget, layoutPanel)) eventArgs.HideAll();
			};
		}

		private static void OnLayoutPropertyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			OnLayoutPropertyChanged(pDependencyObject, cLayoutProperty, RestoreLayoutFromXml, PersistLayoutToXml);
		}

		private static void OnLayoutPathPropertyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArg)
		{
			OnLayoutPropertyChanged(pDependencyObject, cLayoutPathProperty, RestoreLayoutFromFile, PersistLayoutToFile);
		}

		/// <summary>
		/// Shared by both storage modes. The callers pass either the string pair or the file pair
		/// of restore and persist delegates. The method checks the target type and the exclusivity
		/// rule, restores at once, and defers the Closing hook until the manager is loaded.
		/// </summary>
		private static void OnLayoutPropertyChanged(DependencyObject pDependencyObject, DependencyProperty pDependencyProperty, Action<DevExpress.Xpf.Docking.DockLayoutManager> pRestore, Action<DevExpress.Xpf.Docking.DockLayoutManager> pPersist)
		{
			var dockLayoutManager = pDependencyObject as DevExpress.Xpf.Docking.DockLayoutManager;
			if (dockLayoutManager == null) throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} property can only be attached to DockLayoutManager type.", pDependencyProperty.Name));
			string layout = GetLayout(dockLayoutManager);
			string layoutPath = GetLayoutPath(dockLayoutManager);
			// Both properties set throws, for example Layout="<xml…>" together with
			// LayoutPath="a.xml". Either one null or empty is accepted.
			if (!string.IsNullOrEmpty(layout) && !string.IsNullOrEmpty(layoutPath)) throw new InvalidOperationException("Layout and LayoutPath property cannot be used together.");
			// Routes DXSerializer's AllowProperty event to AllowProperty, so captions are left out
			// of both save and restore.
			dockLayoutManager.AddHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowProperty));
			pRestore(dockLayoutManager);
			if ((bool)dockLayoutManager.GetValue(cIsLoadedEventRegisteredProperty)) return;
			dockLayoutManager.Loaded += delegate
			{
				// The window is looked up in Loaded because before that the manager may not be in
				// a window yet. Having no window at that point throws.
				if ((bool)dockLayoutManager.GetValue(cIsClosingEventRegisteredProperty)) return;
				Window window = Window.GetWindow(dockLayoutManager);
				if (window == null) throw new InvalidOperationException("Could not get parent window of dock layout manager.");
				window.Closing += delegate { pPersist(dockLayoutManager); };
				dockLayoutManager.SetValue(cIsClosingEventRegisteredProperty, true);
			};
			dockLayoutManager.SetValue(cIsLoadedEventRegisteredProperty, true);
		}

		private static void AllowProperty(object pSender, AllowPropertyEventArgs pEventArgs)
		{
			// Leaving Caption out means captions are not written to the saved layout and are not
			// overwritten when a layout is restored.
			if (pEventArgs.DependencyProperty == BaseLayoutItem.CaptionProperty) pEventArgs.Allow = false;
		}

		private static void PersistLayoutToFile(DevExpress.Xpf.Docking.DockLayoutManager pDockLayoutManager)
		{
			string layoutPath = GetLayoutPath(pDockLayoutManager);
			pDockLayoutManager.SaveLayoutToXml(layoutPath);
		}

		private static void PersistLayoutToXml(DevExpress.Xpf.Docking.DockLayoutManager pDockLayoutManager)
		{
			using (var memoryStream = new MemoryStream())
			{
				// The layout is written into memory and then read back from position 0 as UTF-8
				// text. Without rewinding, ReadToEnd would start at the end and return an empty
				// string.
				pDockLayoutManager.SaveLayoutToStream(memoryStream);
				memoryStream.Position = 0;
				using (var streamReader = new StreamReader(memoryStream, Encoding.UTF8))
				{
					string settingsXml = streamReader.ReadToEnd();
					SetLayout(pDockLayoutManager, settingsXml);
				}
			}
		}

		private static void RestoreLayoutFromFile(DevExpress.Xpf.Docking.DockLayoutManager pDockLayoutManager)
		{
			string layoutPath = GetLayoutPath(pDockLayoutManager);
			// A missing file is skipped, so on the first run the layout declared in XAML stays in
			// place.
			if (File.Exists(layoutPath)) pDockLayoutManager.RestoreLayoutFromXml(layoutPath);
		}

		private static void RestoreLayoutFromXml(DevExpress.Xpf.Docking.DockLayoutManager pDockLayoutManager)
		{
			string settingsXml = GetLayout(pDockLayoutManager);
			// A null or empty Layout leaves the current layout unchanged.
			if (string.IsNullOrEmpty(settingsXml)) return;
			using (var memoryStream = new MemoryStream())
			using (var streamWriter = new StreamWriter(memoryStream, Encoding.UTF8) {AutoFlush = true})
			{
				streamWriter.Write(settingsXml);
				memoryStream.Position = 0;
				pDockLayoutManager.RestoreLayoutFromStream(memoryStream);
			}
		}
	}
}
