/*
 * Read-only attached property that gives a DevExpress TreeListView a popup menu for right clicks
 * on the empty tree area. The menu is created on the first call to GetDataAreaMenuCustomizations
 * and stored under a private key. Callers fill it through the returned collection, and later calls
 * return the same collection.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

namespace Jam.DevExpressComponents.AttachedProperties
{
	public static class TreeListView
	{
		private static readonly DependencyPropertyKey cDataAreaMenuCustomizationsPropertyKey = DependencyProperty.RegisterAttachedReadOnly("DataAreaMenuCustomizations", typeof(PopupMenu), typeof(DevExpress.Xpf.Grid.TreeListView), new PropertyMetadata());

		public static CommonBarItemCollection GetDataAreaMenuCustomizations(DependencyObject pDependencyObject)
		{
			var treeListView = pDependencyObject as DevExpress.Xpf.Grid.TreeListView;
			// Only a TreeListView is accepted; any other target throws.
			if (treeListView == null) throw new InvalidOperationException("DataAreaMenuCustomization property can be only attached to TreeListView.");
			var menu = (PopupMenu)treeListView.GetValue(cDataAreaMenuCustomizationsPropertyKey.DependencyProperty);
			// An existing menu means the right-click handler is already attached, so the stored
			// Items are returned without subscribing again.
			if (menu != null) return menu.Items;
			menu = new PopupMenu
			{
				Placement = PlacementMode.MousePoint
			};
			treeListView.SetValue(cDataAreaMenuCustomizationsPropertyKey, menu);
			treeListView.MouseRightButtonUp += delegate(object _, MouseButtonEventArgs eventArgs)
			{
				// Unlike the card and table versions, the hit test uses the element that received
				// the click, not a mouse point. The menu opens only when that element lies in the
				// TreeArea.
				DevExpress.Xpf.Grid.TreeList.TreeListViewHitInfo info = treeListView.CalcHitInfo((DependencyObject)eventArgs.OriginalSource);
				if (info.HitTest == DevExpress.Xpf.Grid.TreeList.TreeListViewHitTest.TreeArea) menu.ShowPopup(treeListView);
			};
			return menu.Items;
		}
	}
}
