/*
 * Attached properties that give a DevExpress CardView two context menus. Changing
 * IsCardContextMenuEnabled builds a popup menu and installs it with BarManager.SetDXContextMenu.
 * That menu opens only over a column or a card row, and it receives every item later added to the
 * view's RowCellMenuCustomizations. GetDataAreaMenuCustomizations creates a second menu the first
 * time it is called and keeps it in a read-only attached property. That menu opens on a right
 * click over the empty data area, and callers fill it through the collection that is returned.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Native;
using Jam.ExtensionMethods;

namespace Jam.DevExpressComponents.AttachedProperties
{
	public class CardView : DependencyObject
	{
		/// <summary>
		/// The key is private, so only GetDataAreaMenuCustomizations can store the data-area menu;
		/// outside code can read it but not replace it.
		/// </summary>
		private static readonly DependencyPropertyKey cDataAreaMenuCustomizationsPropertyKey = DependencyProperty.RegisterAttachedReadOnly("DataAreaMenuCustomizations", typeof(PopupMenu), typeof(DevExpress.Xpf.Grid.CardView), new PropertyMetadata());

		private static readonly DependencyProperty cIsCardContextMenuEnabledProperty = DependencyProperty.RegisterAttached("IsCardContextMenuEnabled", typeof(bool), typeof(DevExpress.Xpf.Grid.CardView), new UIPropertyMetadata(OnIsCardContextMenuEnabledChanged));

		private static void OnIsCardContextMenuEnabledChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			var cardView = (DevExpress.Xpf.Grid.CardView) pDependencyObject;
			var menu = new DevExpress.Xpf.Bars.PopupMenu();
			// The hit test runs when the menu opens, at the mouse position at that moment. Opening
			// is cancelled everywhere except over a column or a card row.
			menu.Opening += delegate(object _, System.ComponentModel.CancelEventArgs eventArgs)
			{
				var pt = Mouse.GetPosition(cardView);
				CardViewHitInfo info = cardView.CalcHitInfo(pt);
				if (info.HitTest != CardViewHitTest.Column && info.HitTest != CardViewHitTest.CardRow) eventArgs.Cancel = true;
			};
			// Only Add actions are copied across. Removals and resets in RowCellMenuCustomizations
			// do not reach this menu, and neither do items that were in the collection before this
			// handler was attached.
			cardView.RowCellMenuCustomizations.CollectionChanged += (_, eventArgs) =>
			{
				if (eventArgs.Action == NotifyCollectionChangedAction.Add)
				{
					eventArgs.NewItems.OfType<IBarItem>().ForEach(x => menu.Items.Add(x));
				}
			};
			BarManager.SetDXContextMenu(cardView, menu);
		}

		/// <summary>
		/// The getter also does the setup. The first call creates the menu, stores it and hooks
		/// MouseRightButtonUp. Later calls find the stored menu and return its Items, so the
		/// handler is added once per view. A target that is not a CardView throws.
		/// </summary>
		public static CommonBarItemCollection GetDataAreaMenuCustomizations(DependencyObject pDependencyObject)
		{
			var cardView = pDependencyObject as DevExpress.Xpf.Grid.CardView;
			if (cardView == null) throw new InvalidOperationException("DataAreaMenuCustomization property can be only attached to CardView.");
			var menu = (PopupMenu) cardView.GetValue(cDataAreaMenuCustomizationsPropertyKey.DependencyProperty);
			if (menu != null) return menu.Items;
			menu = new PopupMenu
			{
				Placement = PlacementMode.MousePoint
			};
			cardView.SetValue(cDataAreaMenuCustomizationsPropertyKey, menu);
			cardView.MouseRightButtonUp += delegate(object _, MouseButtonEventArgs eventArgs)
			{
				var pt = eventArgs.GetPosition(cardView);
				CardViewHitInfo info = cardView.CalcHitInfo(pt);
				// Only DataArea hits show this menu, which leaves column and card-row hits to the
				// card context menu.
				if (info.HitTest == CardViewHitTest.DataArea) menu.ShowPopup(cardView);
			};
			return menu.Items;
		}

		public static bool GetIsCardContextMenuEnabled(DependencyObject pDependencyObject)
		{
			return (bool)pDependencyObject.GetValue(cIsCardContextMenuEnabledProperty);
		}

		public static void SetIsCardContextMenuEnabled(DependencyObject pDependencyObject, bool pValue)
		{
			pDependencyObject.SetValue(cIsCardContextMenuEnabledProperty, pValue);
		}
	}
}
