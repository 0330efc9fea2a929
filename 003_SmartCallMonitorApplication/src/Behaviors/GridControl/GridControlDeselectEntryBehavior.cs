/*
 * Grid behavior that clears the current item when the user clicks anywhere in the grid that does
 * not resolve to a valid row handle.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using DevExpress.Xpf.Grid;
using DataControlBase = DevExpress.Xpf.Grid.DataControlBase;

namespace SmartCallMonitorApplication.Behaviors.GridControl
{
	public class GridControlDeselectEntryBehavior : Behavior<global::DevExpress.Xpf.Grid.GridControl>
	{
		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
		}

		private void OnMouseLeftButtonDown(object pSender, MouseButtonEventArgs pArgs)
		{
			var grid = (global::DevExpress.Xpf.Grid.GridControl)pSender;
			var rowHandle = grid.View.GetRowHandleByMouseEventArgs(pArgs);

			// Clicks on a real row keep the grid's normal selection handling.
			if (grid.IsValidRowHandle(rowHandle))
			{
				return;
			}

			grid.CurrentItem = null;
		}
	}
}
