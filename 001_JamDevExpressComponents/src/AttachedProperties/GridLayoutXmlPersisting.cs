using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;

namespace Jam.DevExpressComponents.AttachedProperties
{
	/// <summary>
	/// This class can be used to persist the layout of a grid control when the window closes.
	/// </summary>
	[Obsolete("Use Jam.DevExpressComponents.AttachedProperties.GridControl instead. (25.11.2015)")]
	public static class GridLayoutXmlPersisting
	{
		public static readonly DependencyProperty cGridLayoutXmlProperty = DependencyProperty.RegisterAttached("GridLayoutXml", typeof(string), typeof(GridLayoutXmlPersisting), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, PropertyChangedCallback = OnGridLayoutXmlUsed });

		private static readonly DependencyProperty cClosingHandlerAddedProperty = DependencyProperty.RegisterAttached("GridLayoutXmlClosingHandlerAdded", typeof(bool), typeof(GridLayoutXmlPersisting), new PropertyMetadata(false));

		[AttachedPropertyBrowsableForType(typeof(GridControl))]
		public static string GetGridLayoutXml(DependencyObject pDependencyObject)
		{
			return (string)pDependencyObject.GetValue(cGridLayoutXmlProperty);
		}

		public static void SetGridLayoutXml(DependencyObject pDependencyObject, string pValue)
		{
			pDependencyObject.SetValue(cGridLayoutXmlProperty, pValue);
		}

		/// <summary>
		/// Runs on every change of the property, including the one made by the Closing handler
		/// itself; the Closing handler is added to the main window only once per grid.
		/// </summary>
		private static void OnGridLayoutXmlUsed(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pE)
		{
			var gridControl = pDependencyObject as DevExpress.Xpf.Grid.GridControl;
			if (gridControl == null || (bool)gridControl.GetValue(cClosingHandlerAddedProperty))
			{
				return;
			}
			gridControl.SetValue(cClosingHandlerAddedProperty, true);

			// Needs Application.Current and its MainWindow to exist when the value is first set;
			// the layout is saved only when that window closes, not when the grid's own window
			// closes.
			var window = Application.Current.MainWindow;
			window.Closing += (sender, args) =>
			{
				using(var stream = new MemoryStream())
				{
					gridControl.SaveLayoutToStream(stream);
					// The saved layout is decoded as UTF-8 into a string and written back through
					// the two-way binding.
					var layoutXml = Encoding.UTF8.GetString(stream.ToArray());
					SetGridLayoutXml(pDependencyObject, layoutXml);
				}
			};
		}
	}
}
