/*
 * Builds a grouping menu for a grid. It has one check item per column that toggles grouping on it,
 * a pair of three-state items that set the sort order of all grouped columns, and a button that
 * clears grouping. After each grouping change, the handler works out which sort order the grouped
 * columns share. It mirrors that in the two sort items and in m_SortOrder, which ToggleGrouping
 * uses for newly grouped columns.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Data;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Grid;
	using ExtensionMethods;
	using System.Linq;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Interactivity;
	using Jam.UI.Commands;

	public class GridControlGroupManager : Behavior<BarSubItem> {
		private BarCheckItem m_SortAscendingBarCheckItem;
		private BarCheckItem m_SortDescendingBarCheckItem;
		/// <summary>
		/// Null when the grouped columns disagree on sort order; newly grouped columns then default
		/// to ascending.
		/// </summary>
		private ColumnSortOrder? m_SortOrder;

		public GridControl GridControl {
			get; set;
		}

		protected override void OnAttached() {
			CreateColumnButtons();
			AssociatedObject.Items.Add(new BarItemSeparator());
			CreateSortOrderButtons();
			AssociatedObject.Items.Add(new BarItemSeparator());
			CreateClearGroupingButton();
			// Subscribed after the sort items exist, because the handler writes to them.
			GridControl.EndGrouping += OnGridControlEndGrouping;

			base.OnAttached();
		}

		protected override void OnDetaching() {
			GridControl.EndGrouping -= OnGridControlEndGrouping;

			base.OnDetaching();
		}

		private void OnGridControlEndGrouping(object pSender, RoutedEventArgs pEventArgs) {
			var gridControl = (GridControl)pSender;
			var groupedColumns = gridControl.Columns.Where(x => x.IsGrouped).OrderBy(x => x.GroupIndex).ToList();

			// With no grouped columns All returns true, so Ascending then shows as checked.
			if (groupedColumns.All(x => x.SortOrder == ColumnSortOrder.Ascending)) {
				m_SortAscendingBarCheckItem.IsChecked = true;
				m_SortDescendingBarCheckItem.IsChecked = false;

				m_SortOrder = ColumnSortOrder.Ascending;
			}
			else if(groupedColumns.All(x => x.SortOrder == ColumnSortOrder.Descending)) {
				m_SortAscendingBarCheckItem.IsChecked = false;
				m_SortDescendingBarCheckItem.IsChecked = true;

				m_SortOrder = ColumnSortOrder.Descending;
			}
			else {
				// Mixed orders leave both sort items in the indeterminate state.
				m_SortAscendingBarCheckItem.IsChecked = null;
				m_SortDescendingBarCheckItem.IsChecked = null;

				m_SortOrder = null;
			}
		}

		private void CreateClearGroupingButton() {
			// The command can run only while the grid is grouped.
			var clearGroupingButton = new BarButtonItem {
				Command = new DelegateCommand(() => {
					GridControl.ClearGrouping();
				}, () => GridControl.IsGrouped),
				Content = "Clear Grouping"
			};
			AssociatedObject.Items.Add(clearGroupingButton);
		}

		private void ChangeSortOrder(ColumnSortOrder pSortOrder) {
			// Sets the chosen order on every grouped column at once.
			GridControl.Columns.Where(x => x.IsGrouped).ForEach(x => x.SortOrder = pSortOrder);
		}

		private void CreateColumnButtons() {
			var columns = GridControl.Columns.OrderBy(x => x.Header).ToList();
			foreach (var column in columns) {
				var barCheckItem = new BarCheckItem {
					Command = new DelegateCommand<GridColumn>(ToggleGrouping, null),
					CommandParameter = column,
					Content = column.Header
				};
				AssociatedObject.Items.Add(barCheckItem);
				// One-way binding: IsChecked follows IsGrouped, and grouping itself changes only
				// through the command.
				var binding = new Binding {
					Mode = BindingMode.OneWay,
					Path = new PropertyPath(column.GetPropertyName(x => x.IsGrouped))
				};
				binding.Source = column;
				barCheckItem.SetBinding(BarCheckItem.IsCheckedProperty, binding);
			}
		}

		private void CreateSortOrderButtons() {
			m_SortAscendingBarCheckItem = new BarCheckItem {
				Command = new DelegateCommand<ColumnSortOrder>(ChangeSortOrder, _ => GridControl.IsGrouped),
				CommandParameter = ColumnSortOrder.Ascending,
				Content = "Ascending",
				IsThreeState = true
			};
			AssociatedObject.Items.Add(m_SortAscendingBarCheckItem);

			m_SortDescendingBarCheckItem = new BarCheckItem {
				Command = new DelegateCommand<ColumnSortOrder>(ChangeSortOrder, _ => GridControl.IsGrouped),
				CommandParameter = ColumnSortOrder.Descending,
				Content = "Descending",
				IsThreeState = true
			};
			AssociatedObject.Items.Add(m_SortDescendingBarCheckItem);
		}

		private void ToggleGrouping(GridColumn pGroupColumn) {
			if (pGroupColumn.IsGrouped) {
				GridControl.UngroupBy(pGroupColumn);
			}
			else {
				// Uses the order shared by the existing groups, or ascending when none is known.
				// For example, once all groups are descending, a newly grouped column is also
				// sorted descending.
				GridControl.GroupBy(pGroupColumn, m_SortOrder ?? ColumnSortOrder.Ascending);
			}
		}
	}
}
