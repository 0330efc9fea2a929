// Stand-in for DevExpress.Xpf.Grid event handlers and arguments: selection, row expansion, custom column sort and cell data.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Handler of <see cref="DataControlBase.SelectedItemChanged"/>.
    /// </summary>
    /// <param name="pSender">The grid.</param>
    /// <param name="pEventArgs">The old and new item.</param>
    public delegate void SelectedItemChangedEventHandler(object pSender, SelectedItemChangedEventArgs pEventArgs);

    /// <summary>
    /// Handler of <see cref="GridControl.SelectionChanged"/>.
    /// </summary>
    /// <param name="pSender">The grid.</param>
    /// <param name="pEventArgs">What changed.</param>
    public delegate void GridSelectionChangedEventHandler(object pSender, GridSelectionChangedEventArgs pEventArgs);

    /// <summary>
    /// Handler of the row expansion events of <see cref="GridControl"/>.
    /// </summary>
    /// <param name="pSender">The grid.</param>
    /// <param name="pEventArgs">The row.</param>
    public delegate void RowEventHandler(object pSender, RowEventArgs pEventArgs);

    /// <summary>
    /// Handler of <see cref="GridControl.CustomColumnSort"/>.
    /// </summary>
    /// <param name="pSender">The grid.</param>
    /// <param name="pEventArgs">The two values to compare.</param>
    public delegate void CustomColumnSortEventHandler(object pSender, CustomColumnSortEventArgs pEventArgs);

    /// <summary>
    /// Arguments of <see cref="DataControlBase.SelectedItemChanged"/>.
    /// </summary>
    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="pOldItem">The previously selected item.</param>
        /// <param name="pNewItem">The newly selected item.</param>
        public SelectedItemChangedEventArgs(object pOldItem, object pNewItem)
        {
            this.OldItem = pOldItem;
            this.NewItem = pNewItem;
        }

        /// <summary>
        /// Gets the previously selected item.
        /// </summary>
        public object OldItem { get; private set; }

        /// <summary>
        /// Gets the newly selected item.
        /// </summary>
        public object NewItem { get; private set; }
    }

    /// <summary>
    /// Arguments of <see cref="GridControl.SelectionChanged"/>.
    /// </summary>
    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="pAction">Whether rows were added, removed or the selection changed as a whole.</param>
        /// <param name="pControllerRow">The row handle added or removed, or the invalid handle.</param>
        public GridSelectionChangedEventArgs(CollectionChangeAction pAction, int pControllerRow)
        {
            this.Action = pAction;
            this.ControllerRow = pControllerRow;
        }

        /// <summary>
        /// Gets whether rows were added, removed or the selection changed as a whole.
        /// </summary>
        public CollectionChangeAction Action { get; private set; }

        /// <summary>
        /// Gets the row handle added or removed.
        /// </summary>
        public int ControllerRow { get; private set; }
    }

    /// <summary>
    /// Arguments of the row expansion events.
    /// </summary>
    public class RowEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        /// <param name="pRow">The row object, or null for a group row.</param>
        public RowEventArgs(int pRowHandle, object pRow)
        {
            this.RowHandle = pRowHandle;
            this.Row = pRow;
        }

        /// <summary>
        /// Gets the row handle.
        /// </summary>
        public int RowHandle { get; private set; }

        /// <summary>
        /// Gets the row object.
        /// </summary>
        public object Row { get; private set; }
    }

    /// <summary>
    /// Arguments of <see cref="GridControl.CustomColumnSort"/>: a handler compares two values itself.
    /// </summary>
    public class CustomColumnSortEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="pSource">The grid.</param>
        /// <param name="pColumn">The sorted column.</param>
        /// <param name="pListSourceRowIndex1">The source index of the first row.</param>
        /// <param name="pListSourceRowIndex2">The source index of the second row.</param>
        /// <param name="pValue1">The first value.</param>
        /// <param name="pValue2">The second value.</param>
        /// <param name="pSortOrder">The sort order of the column.</param>
        public CustomColumnSortEventArgs(GridControl pSource, GridColumn pColumn, int pListSourceRowIndex1, int pListSourceRowIndex2, object pValue1, object pValue2, DevExpress.Data.ColumnSortOrder pSortOrder)
        {
            this.Source = pSource;
            this.Column = pColumn;
            this.ListSourceRowIndex1 = pListSourceRowIndex1;
            this.ListSourceRowIndex2 = pListSourceRowIndex2;
            this.Value1 = pValue1;
            this.Value2 = pValue2;
            this.SortOrder = pSortOrder;
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public GridControl Source { get; private set; }

        /// <summary>
        /// Gets the sorted column.
        /// </summary>
        public GridColumn Column { get; private set; }

        /// <summary>
        /// Gets the source index of the first row (also its row handle).
        /// </summary>
        public int ListSourceRowIndex1 { get; private set; }

        /// <summary>
        /// Gets the source index of the second row (also its row handle).
        /// </summary>
        public int ListSourceRowIndex2 { get; private set; }

        /// <summary>
        /// Gets the first value.
        /// </summary>
        public object Value1 { get; private set; }

        /// <summary>
        /// Gets the second value.
        /// </summary>
        public object Value2 { get; private set; }

        /// <summary>
        /// Gets the sort order of the column.
        /// </summary>
        public DevExpress.Data.ColumnSortOrder SortOrder { get; private set; }

        /// <summary>
        /// Gets or sets the result of the comparison: negative, zero or positive, for ascending order.
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// Gets or sets whether the handler compared the values.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The data of a grid cell, handed to cell templates and template selectors.
    /// </summary>
    public class EditGridCellData : DependencyObject
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Value"/> property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(EditGridCellData));

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the data of a cell.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        /// <param name="pRow">The row object.</param>
        /// <param name="pValue">The cell value.</param>
        public EditGridCellData(GridColumn pColumn, object pRow, object pValue)
        {
            this.Column = pColumn;
            this.Row = pRow;
            this.Value = pValue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cell value.
        /// </summary>
        public object Value
        {
            get
            {
                return this.GetValue(ValueProperty);
            }

            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets the column of the cell.
        /// </summary>
        public GridColumn Column { get; private set; }

        /// <summary>
        /// Gets the row object of the cell.
        /// </summary>
        public object Row { get; private set; }

        #endregion
    }
}
