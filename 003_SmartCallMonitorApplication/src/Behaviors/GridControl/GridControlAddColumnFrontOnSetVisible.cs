/*
 * Grid behavior that starts watching the Visible property of every column once the grid has
 * loaded. Any column that becomes visible is moved to TargetColumnIndex, so newly shown columns
 * appear there rather than at their earlier position.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;
using DevExpress.Xpf.Grid;

namespace SmartCallMonitorApplication.Behaviors.GridControl
{
	public class GridControlAddColumnFrontOnSetVisible : Behavior<global::DevExpress.Xpf.Grid.GridControl>
	{
		public Int32 TargetColumnIndex {get; set;}

		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.Loaded += OnGridLoaded;
		}

		private void OnGridLoaded(Object pSender, RoutedEventArgs pArgs)
		{
			// Columns are subscribed only when the grid loads, so columns added later are not
			// watched.
			DependencyPropertyDescriptor visibleDescriptor = DependencyPropertyDescriptor.FromProperty(BaseColumn.VisibleProperty, typeof(GridColumn));
			foreach (GridColumn column in AssociatedObject.Columns)
			{
				visibleDescriptor.AddValueChanged(column, OnColumnVisibleChanged);
			}
		}

		private void OnColumnVisibleChanged(Object pSender, EventArgs pArgs)
		{
			var column = pSender as GridColumn;

			if (column == null)
			{
				return;
			}

			// Hiding a column leaves the order alone, and only a switch to visible moves it.
			if (column.Visible == false)
			{
				return;
			}

			column.VisibleIndex = TargetColumnIndex;
		}
	}
}
