/*
 * Read-only attached property that gives a DevExpress TableView a popup menu for right clicks on
 * the empty data area. The menu is created on the first call to GetDataAreaMenuCustomizations, and
 * callers add items to the collection it returns.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

namespace Jam.DevExpressComponents.AttachedProperties
{
	public static class TableView
	{
		private static readonly DependencyPropertyKey cDataAreaMenuCustomizationsPropertyKey = DependencyProperty.RegisterAttachedReadOnly("DataAreaMenuCustomizations", typeof(PopupMenu), typeof(DevExpress.Xpf.Grid.TableView), new PropertyMetadata());

		/// <summary>
		/// The first call creates the menu at the mouse point, stores it under the private key and
		/// hooks MouseRightButtonUp. Later calls return the same Items, so there is one handler per
		/// view. A target that is not a TableView throws.
		/// </summary>
		public static CommonBarItemCollection GetDataAreaMenuCustomizations(DependencyObject pDependencyObject)
		{
			var tableView = pDependencyObject as DevExpress.Xpf.Grid.TableView;
			if (tableView == null) throw new InvalidOperationException("DataAreaMenuCustomization property can be only attached to TableView.");
			var menu = (PopupMenu)tableView.GetValue(cDataAreaMenuCustomizationsPropertyKey.DependencyProperty);
			if (menu != null) return menu.Items;
			menu = new PopupMenu
			{
				Placement = PlacementMode.MousePoint
			};
			tableView.SetValue(cDataAreaMenuCustomizationsPropertyKey, menu);
			tableView.MouseRightButtonUp += delegate(object _, MouseButtonEventArgs eventArgs)
			{
				var pt = eventArgs.GetPosition(tableView);
				TableViewHitInfo info = tableView.CalcHitInfo(pt);
				// Only DataArea hits open the menu; rows, cells and headers keep their own menus.
				if (info.HitTest == TableViewHitTest.DataArea) menu.ShowPopup(tableView);
			};
			return menu.Items;
		}
	}
}
