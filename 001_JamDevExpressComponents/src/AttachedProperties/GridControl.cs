/*
 * Attached properties for DevExpress data controls. IsDataUpdateEnabled maps true to
 * BeginDataUpdate and false to EndDataUpdate. Layout holds the control's layout as an XML string
 * that binds two-way. The first change to Layout subscribes to Loaded once. On load, the layout is
 * restored, it is saved again when the parent window closes, and it is swapped on every
 * DataContext change. The XML passes through a UTF-8 memory stream in both directions.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;

namespace Jam.DevExpressComponents.AttachedProperties
{
	/// <summary>
	/// Provides the Layout and IsDataUpdateEnabled attached properties for grid controls.
	/// </summary>
	public class GridControl : DependencyObject
	{
		private static readonly DependencyProperty cIsDataUpdateEnabledProperty = DependencyProperty.RegisterAttached("IsDataUpdateEnabled", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.GridControl), new PropertyMetadata(OnIsDataUpdateEnabledChanged));

		/// <summary>
		/// Two-way binding with the PropertyChanged trigger lets PersistLayout write the XML to the
		/// outgoing DataContext before the binding moves to the new one.
		/// </summary>
		private static readonly DependencyProperty cLayoutProperty = DependencyProperty.RegisterAttached("Layout", typeof(string), typeof(Jam.DevExpressComponents.AttachedProperties.GridControl), new FrameworkPropertyMetadata
			                                                                                                                                                                                          {
				                                                                                                                                                                                          BindsTwoWayByDefault = true, 
				                                                                                                                                                                                          DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, 
				                                                                                                                                                                                          PropertyChangedCallback = OnLayoutPropertyChanged
			                                                                                                                                                                                          });

		/// <summary>
		/// Guards the Loaded subscription, so repeated changes to Layout attach OnLoaded only once
		/// per control.
		/// </summary>
		private static readonly DependencyProperty cIsLoadedEventRegisteredProperty = DependencyProperty.RegisterAttached("IsLoadedEventRegistered", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.GridControl));

		public static bool GetIsDataUpdateEnabled(DependencyObject pDependencyObject)
		{
			return (bool)pDependencyObject.GetValue(cIsDataUpdateEnabledProperty);
		}

		public static void SetIsDataUpdateEnabled(DependencyObject pDependencyObject, bool pValue)
		{
			pDependencyObject.SetValue(cIsDataUpdateEnabledProperty, pValue);
		}

		public static string GetLayout(DependencyObject pDependencyObject)
		{
			return (string)pDependencyObject.GetValue(cLayoutProperty);
		}

		public static void SetLayout(DependencyObject pDependencyObject, string pLayout)
		{
			pDependencyObject.SetValue(cLayoutProperty, pLayout);
		}

		private static void OnIsDataUpdateEnabledChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			var gridControl = pDependencyObject as DevExpress.Xpf.Grid.GridControl;
			// True starts batching with BeginDataUpdate, false ends it with EndDataUpdate. The
			// callback fires only on an actual change, so each true is followed by at most one
			// false. A target that is not a GridControl throws.
			if (gridControl == null) throw new InvalidOperationException("IsDataModeEnabled property can only be attached to GridControl type.");
			var beginDataUpdate = (bool)pEventArgs.NewValue;
			if (beginDataUpdate) gridControl.BeginDataUpdate();
			else gridControl.EndDataUpdate();
		}

		private static void OnLayoutPropertyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			// Accepts any DataControlBase, not only GridControl.
			var gridControl = pDependencyObject as DataControlBase;
			if (gridControl == null) throw new InvalidOperationException("Layout property can only be attached to GridControl type.");
			// A change to Layout does not restore anything here. A value bound before load is
			// applied in OnLoaded, and later contexts are applied by the DataContextChanged
			// handler.
			if ((bool)gridControl.GetValue(cIsLoadedEventRegisteredProperty)) return;
			gridControl.Loaded += OnLoaded;
			gridControl.SetValue(cIsLoadedEventRegisteredProperty, true);
		}

		private static void OnLoaded(object pSender, RoutedEventArgs pEventArgs)
		{
			var gridControl = (DataControlBase) pSender;
			// DataContextChanged is raised before the Layout binding moves to the new context, so
			// the layout is saved to the outgoing context here, and the incoming context's layout
			// is restored once the binding has moved to it.
			gridControl.DataContextChanged += delegate
			{
				PersistLayout(gridControl);
				gridControl.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() => RestoreLayout(gridControl)));
			};
			// A grid with no parent window at load throws, because saving on close depends on that
			// window.
			Window window = Window.GetWindow(gridControl);
			if (window == null) throw new InvalidOperationException("Could not get parent window of grid control.");
			window.Closing += delegate { PersistLayout(gridControl); };
			RestoreLayout(gridControl);
			// Unsubscribing keeps the handlers from being added again if the control is loaded
			// again. The flag stays true, so OnLoaded runs only once per control.
			gridControl.Loaded -= OnLoaded;
		}

		private static void PersistLayout(DataControlBase pDataControlBase)
		{
			using (var memoryStream = new System.IO.MemoryStream())
			{
				pDataControlBase.SaveLayoutToStream(memoryStream);
				// Rewinding is needed because SaveLayoutToStream leaves the position at the end.
				// Without it, ReadToEnd would return an empty string.
				memoryStream.Position = 0;
				using (var streamReader = new System.IO.StreamReader(memoryStream, System.Text.Encoding.UTF8))
				{
					string settingsXml = streamReader.ReadToEnd();
					SetLayout(pDataControlBase, settingsXml);
				}
			}
		}

		private static void RestoreLayout(DataControlBase pDataControlBase)
		{
			string settingsXml = GetLayout(pDataControlBase);
			// A null or empty Layout, for example in a new DataContext with nothing saved yet,
			// keeps the current layout.
			if (string.IsNullOrEmpty(settingsXml)) return;
			using (var memoryStream = new System.IO.MemoryStream())
			using (var streamWriter = new System.IO.StreamWriter(memoryStream, System.Text.Encoding.UTF8) {AutoFlush = true})
			{
				streamWriter.Write(settingsXml);
				memoryStream.Position = 0;
				pDataControlBase.RestoreLayoutFromStream(memoryStream);
			}
		}
	}
}
