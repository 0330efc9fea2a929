/*
 * Fills a bar sub-menu with one check item per grid column, ordered by header, then a separator
 * and Ascending/Descending items. Picking a column clears all sorting and sorts the grid by that
 * column alone, in the last remembered direction. The direction items change the direction of the
 * column applied last in the sort sequence. Each time the grid raises EndSorting, the direction
 * check marks and the remembered direction are refreshed from the grid's current sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Interactivity;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Jam.ExtensionMethods;
using Jam.UI.Commands;
using Jam.UI.Converters;

namespace Jam.DevExpressComponents.Behaviors
{
	/// <summary>
	/// This behavior adds a drop down menu with sort options.
	/// </summary>
	public class GridControlSortManager : Behavior<BarSubItem>
	{
		private DevExpress.Xpf.Bars.BarCheckItem m_SortAscendingBarCheckItem;
		private DevExpress.Xpf.Bars.BarCheckItem m_SortDescendingBarCheckItem;
		/// <summary>
		/// Direction last read from the grid. It stays null until a sorted column has been seen,
		/// and Sort then falls back to Ascending.
		/// </summary>
		private ColumnSortOrder? m_SortOrder;

		public DevExpress.Xpf.Grid.GridControl GridControl { get; set; }

		/// <summary>
		/// GridControl must be set before the behavior is attached, because its columns are read
		/// here. Items are added in this order: columns, separator, direction items.
		/// </summary>
		protected override void OnAttached()
		{
			CreateColumnButtons();
			AssociatedObject.Items.Add(new BarItemSeparator());
			CreateSortOrderButtons();

			GridControl.EndSorting += OnGridControlEndSorting;

			base.OnAttached();
		}

		protected override void OnDetaching()
		{
			GridControl.EndSorting -= OnGridControlEndSorting;

			base.OnDetaching();
		}

		private void OnGridControlEndSorting(object pSender, System.Windows.RoutedEventArgs pEventArgs)
		{
			UpdateSortButtons();
		}

		private void ChangeSortOrder(ColumnSortOrder pSortOrder)
		{
			// Takes the sorted column with the highest SortIndex, the one applied last. Last()
			// throws when no column is sorted; the commands' SortInfo.Any() check keeps this from
			// being reached.
			var column = GridControl.Columns.Where(x => x.IsSorted).OrderBy(x => x.SortIndex).Last();
			column.SortOrder = pSortOrder;
		}

		private void CreateColumnButtons()
		{
			var columnsWithMenu = GridControl.Columns.OrderBy(x => x.Header).ToList();

			foreach(GridColumn column in columnsWithMenu)
			{
				BarCheckItem barCheckItem = CreateBarCheckItem(column);
				AssociatedObject.Items.Add(barCheckItem);

				Binding isCheckedBinding = CreateIsCheckedBinding(column);
				barCheckItem.SetBinding(BarCheckItem.IsCheckedProperty, isCheckedBinding);
			}
		}

		private BarCheckItem CreateBarCheckItem(BaseColumn pColumn)
		{
			return new BarCheckItem
			{
				Command = new DelegateCommand<GridColumn>(Sort),
				CommandParameter = pColumn,
				Content = pColumn.Header,
			};
		}

		private static Binding CreateIsCheckedBinding(GridColumn pColumn)
		{
			// With the Explicit trigger, toggling the check item never writes back to SortOrder.
			// The sort changes only through the Sort command, and the check mark just follows the
			// column's SortOrder compared against None, inverted.
			return new Binding
			{
				Converter = new ValueConverterGroup { new EnumToBooleanConverter(), new InverseBooleanConverter() },
				ConverterParameter = ColumnSortOrder.None,
				Path = new System.Windows.PropertyPath(pColumn.GetPropertyName(x => x.SortOrder)),
				Source = pColumn,
				Mode = System.Windows.Data.BindingMode.TwoWay,
				UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.Explicit,
			};
		}

		private void CreateSortOrderButtons()
		{
			// Both direction items can execute only while the grid has at least one sort entry.
			m_SortAscendingBarCheckItem = new BarCheckItem
			{
				Command = new DelegateCommand<ColumnSortOrder>(ChangeSortOrder, _ => GridControl.SortInfo.Any()),
				CommandParameter = ColumnSortOrder.Ascending,
				Content = "Ascending",
				IsThreeState = true,
			};
			AssociatedObject.Items.Add(m_SortAscendingBarCheckItem);

			m_SortDescendingBarCheckItem = new BarCheckItem
			{
				Command = new DelegateCommand<ColumnSortOrder>(ChangeSortOrder, _ => GridControl.SortInfo.Any()),
				CommandParameter = ColumnSortOrder.Descending,
				Content = "Descending",
				IsThreeState = true,
			};
			AssociatedObject.Items.Add(m_SortDescendingBarCheckItem);

			// Sets the check marks from any sort the grid already has when the behavior is
			// attached.
			UpdateSortButtons();
		}

		private void Sort(GridColumn pSortColumn)
		{
			// For example, if Descending was seen last, choosing a column sorts it descending; if
			// no sort has been seen yet, it sorts ascending.
			ColumnSortOrder sortOrder = m_SortOrder ?? ColumnSortOrder.Ascending;

			// Clearing first makes the chosen column the only sort key, instead of adding it to
			// the existing ones.
			GridControl.ClearSorting();
			GridControl.SortBy(pSortColumn, sortOrder);
		}

		private void UpdateSortButtons()
		{
			List<GridColumn> sortedColumn = GridControl
				.Columns
				.Where(x => x.SortOrder != ColumnSortOrder.None)
				.OrderBy(x => x.SortIndex)
				.ToList();

			GridColumn lastSortedColumn = sortedColumn.LastOrDefault();
			// With no sorted column, the method returns and leaves the check marks and m_SortOrder
			// unchanged.
			if (lastSortedColumn == null)
			{
				return;
			}

			if (lastSortedColumn.SortOrder == ColumnSortOrder.Ascending)
			{
				m_SortAscendingBarCheckItem.IsChecked = true;
				m_SortDescendingBarCheckItem.IsChecked = false;
				m_SortOrder = ColumnSortOrder.Ascending;
			}
			else if (lastSortedColumn.SortOrder == ColumnSortOrder.Descending)
			{
				m_SortAscendingBarCheckItem.IsChecked = false;
				m_SortDescendingBarCheckItem.IsChecked = true;
				m_SortOrder = ColumnSortOrder.Descending;
			}
		}
	}
}
