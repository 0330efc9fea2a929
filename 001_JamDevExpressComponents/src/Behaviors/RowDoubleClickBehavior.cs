/*
 * Runs Command with the row object under the mouse when a grid row is double-clicked with the left
 * button. Clicks outside any row and rows with negative handles are ignored. The command runs only
 * when its CanExecute accepts that row.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Utils;

namespace Jam.DevExpressComponents.Behaviors
{
	/// <summary>
	/// This behavior can be used to execute a command when the user double clicks on a row.
	/// </summary>
	public class RowDoubleClickBehavior : Behavior<GridControl>
	{
		private static readonly DependencyProperty cCommandProperty = DependencyPropertyManager.Register("Command", typeof(ICommand), typeof(RowDoubleClickBehavior), null);

		public ICommand Command
		{
			get { return (ICommand)GetValue(cCommandProperty); }
			set { SetValue(cCommandProperty, value); }
		}

		protected override void OnAttached()
		{
			AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
		}

		private void OnMouseDoubleClick(object pSender, MouseButtonEventArgs pEventArgs)
		{
			if (pEventArgs.ChangedButton != MouseButton.Left)
			{
				return;
			}

			var gridControl = (GridControl)pSender;

			int rowHandle = gridControl.View.GetRowHandleByMouseEventArgs(pEventArgs);
			if (rowHandle == DataControlBase.InvalidRowHandle)
			{
				return;
			}

			// Negative handles belong to non-data rows such as group rows, which have no row
			// object to pass.
			if(rowHandle < 0)
			{
				return;
			}

			var row = gridControl.GetRow(rowHandle);
			if (Command.CanExecute(row))
			{
				Command.Execute(row);
			}
		}
	}
}
