/*
 * Makes selecting a group row also select its child rows, and deselecting it deselect them.
 * Selection changes are routed by action: an add pulls in the children of newly selected group
 * rows, a remove drops the children of group rows no longer selected, and a refresh does both.
 * m_SelectedGroupRowHandles records which group rows have already had their children added. Each
 * group is therefore expanded only once and can be undone later.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Xpf.Grid;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Interactivity;

	public class GridControlAddChildItemsToSelectionOnGroupSelectionBehavior : Behavior<GridControl> {
		private List<int> m_SelectedGroupRowHandles;

		protected override void OnAttached() {
			base.OnAttached();
			// The list is created before subscribing, since the handler reads it.
			m_SelectedGroupRowHandles = new List<int>();

			AssociatedObject.SelectionChanged += OnSelectionChanged;
		}

		private void OnSelectionChanged(object pSender, GridSelectionChangedEventArgs pArgs) {
			if (pArgs.Action == CollectionChangeAction.Add) {
				OnRowAddedToSelection();
			}
			else if (pArgs.Action == CollectionChangeAction.Remove) {
				OnRowRemovedFromSelection();
			}
			else if (pArgs.Action == CollectionChangeAction.Refresh) {
				OnRowSelectionUpdated();
			}
		}

		private void OnRowSelectionUpdated() {
			var selectedRowHandles = AssociatedObject.GetSelectedRowHandles();
			AddGroupChildItemsToSelection(selectedRowHandles);
			RemoveGroupChildItemsFromSelection(selectedRowHandles);
		}

		private void OnRowAddedToSelection() {
			var selectedRowHandles = AssociatedObject.GetSelectedRowHandles();
			AddGroupChildItemsToSelection(selectedRowHandles);
		}

		private void OnRowRemovedFromSelection() {
			var selectedRowHandles = AssociatedObject.GetSelectedRowHandles();
			RemoveGroupChildItemsFromSelection(selectedRowHandles);
		}

		private void AddGroupChildItemsToSelection(int[] pSelectedRowHandles) {
			// BeginSelection and EndSelection bracket the child selections as one batch.
			AssociatedObject.BeginSelection();
			foreach (var rowHandle in pSelectedRowHandles) {
				if (!AssociatedObject.IsGroupRowHandle(rowHandle) ||
				    m_SelectedGroupRowHandles.Contains(rowHandle)) { continue; }

				m_SelectedGroupRowHandles.Add(rowHandle);
				var childRowCount = AssociatedObject.GetChildRowCount(rowHandle);
				for (var i = 0; i < childRowCount; i++) {
					var childRowHandle = AssociatedObject.GetChildRowHandle(rowHandle, i);
					AssociatedObject.SelectItem(childRowHandle);
				}
			}
			AssociatedObject.EndSelection();
		}

		private void RemoveGroupChildItemsFromSelection(int[] pSelectedRowHandles) {
			AssociatedObject.BeginSelection();
			// Iterates backwards because entries are removed by index inside the loop.
			for (var i = m_SelectedGroupRowHandles.Count - 1; i >= 0; i--) {
				var rowHandle = m_SelectedGroupRowHandles[i];
				// Groups that are still selected keep their children selected.
				if (pSelectedRowHandles.Contains(rowHandle)) { continue; }

				var childRowCount = AssociatedObject.GetChildRowCount(rowHandle);
				for (var j = 0; j < childRowCount; j++) {
					var childRowHandle = AssociatedObject.GetChildRowHandle(rowHandle, j);
					AssociatedObject.UnselectItem(childRowHandle);
				}

				m_SelectedGroupRowHandles.RemoveAt(i);
			}
			AssociatedObject.EndSelection();
		}
	}
}
