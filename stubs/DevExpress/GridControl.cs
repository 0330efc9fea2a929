// Stand-in for DevExpress.Xpf.Grid.DataControlBase and GridControl: a grid over a plain WPF DataGrid (shown by its view) with row handles, sorting, grouping, selection and XML layouts.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Xml.Linq;
    using DevExpress.Data;

    /// <summary>
    /// How many rows can be selected.
    /// </summary>
    public enum MultiSelectMode
    {
        /// <summary>One row.</summary>
        None,

        /// <summary>Several rows.</summary>
        Row
    }

    /// <summary>
    /// Base class of data controls: items source, current and selected item, view and layout.
    /// </summary>
    public abstract class DataControlBase : Control
    {
        #region Constants

        /// <summary>
        /// The handle of no row.
        /// </summary>
        public const int InvalidRowHandle = int.MinValue;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase), new FrameworkPropertyMetadata(null, (d, e) => ((DataControlBase)d).OnItemsSourceChanged()));

        /// <summary>
        /// Identifies the <see cref="SelectedItem"/> property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        /// <summary>
        /// Identifies the <see cref="CurrentItem"/> property.
        /// </summary>
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(object), typeof(DataControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentItemChanged));

        /// <summary>
        /// Identifies the <see cref="View"/> property.
        /// </summary>
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(DataViewBase), typeof(DataControlBase), new FrameworkPropertyMetadata(null, OnViewChanged));

        /// <summary>
        /// Identifies the <see cref="SelectionMode"/> property.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(MultiSelectMode), typeof(DataControlBase), new FrameworkPropertyMetadata(MultiSelectMode.None, (d, e) => ((DataControlBase)d).OnSelectionModeChanged()));

        /// <summary>
        /// Identifies the <see cref="SelectedItems"/> property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(DataControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).CopySelectedItems()));

        #endregion

        #region Events

        /// <summary>
        /// Raised when <see cref="SelectedItem"/> changes.
        /// </summary>
        public event SelectedItemChangedEventHandler SelectedItemChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        public object ItemsSource
        {
            get
            {
                return this.GetValue(ItemsSourceProperty);
            }

            set
            {
                this.SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected row object.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return this.GetValue(SelectedItemProperty);
            }

            set
            {
                this.SetValue(SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the focused row object; null clears the current row.
        /// </summary>
        public object CurrentItem
        {
            get
            {
                return this.GetValue(CurrentItemProperty);
            }

            set
            {
                this.SetValue(CurrentItemProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the view that shows the rows.
        /// </summary>
        public DataViewBase View
        {
            get
            {
                return (DataViewBase)this.GetValue(ViewProperty);
            }

            set
            {
                this.SetValue(ViewProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets how many rows can be selected.
        /// </summary>
        public MultiSelectMode SelectionMode
        {
            get
            {
                return (MultiSelectMode)this.GetValue(SelectionModeProperty);
            }

            set
            {
                this.SetValue(SelectionModeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the list that holds the selected row objects; the grid keeps a list set here equal to its selection.
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                DataViewBase lView = this.View;
                return (IList)this.GetValue(SelectedItemsProperty) ?? (lView != null ? lView.DataGrid.SelectedItems : (IList)new object[0]);
            }

            set
            {
                this.SetValue(SelectedItemsProperty, value);
            }
        }

        /// <summary>
        /// Gets the number of visual children: the view.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return this.View != null ? 1 : 0;
            }
        }

        /// <summary>
        /// Gets the logical children: the view.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                return (this.View != null ? new object[] { this.View } : new object[0]).GetEnumerator();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the layout (columns, sorting, grouping) as XML to a stream.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public abstract void SaveLayoutToStream(Stream pStream);

        /// <summary>
        /// Reads a layout written by <see cref="SaveLayoutToStream"/>; throws when the stream holds no valid layout.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public abstract void RestoreLayoutFromStream(Stream pStream);

        /// <summary>
        /// Called when the rows change.
        /// </summary>
        protected abstract void OnItemsSourceChanged();

        /// <summary>
        /// Called when a new view is set.
        /// </summary>
        /// <param name="pView">The view.</param>
        protected abstract void OnViewAttached(DataViewBase pView);

        /// <summary>
        /// Gets the view as the only visual child.
        /// </summary>
        /// <param name="pIndex">The index (0).</param>
        /// <returns>The view.</returns>
        protected override Visual GetVisualChild(int pIndex)
        {
            return this.View;
        }

        /// <summary>
        /// Measures the view.
        /// </summary>
        /// <param name="pConstraint">The available size.</param>
        /// <returns>The size of the view.</returns>
        protected override Size MeasureOverride(Size pConstraint)
        {
            if (this.View == null)
            {
                return new Size();
            }

            this.View.Measure(pConstraint);
            return this.View.DesiredSize;
        }

        /// <summary>
        /// Arranges the view over the whole control.
        /// </summary>
        /// <param name="pArrangeBounds">The final size.</param>
        /// <returns>The final size.</returns>
        protected override Size ArrangeOverride(Size pArrangeBounds)
        {
            if (this.View != null)
            {
                this.View.Arrange(new Rect(pArrangeBounds));
            }

            return pArrangeBounds;
        }

        /// <summary>
        /// Passes the selection mode to the view's data grid.
        /// </summary>
        internal void OnSelectionModeChanged()
        {
            if (this.View != null)
            {
                this.View.DataGrid.SelectionMode = this.SelectionMode == MultiSelectMode.None ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            }
        }

        /// <summary>
        /// Copies the data grid's selected rows into the list set as <see cref="SelectedItems"/>.
        /// </summary>
        internal void CopySelectedItems()
        {
            IList lTarget = (IList)this.GetValue(SelectedItemsProperty);
            if (lTarget == null || this.View == null)
            {
                return;
            }

            lTarget.Clear();
            foreach (object lItem in this.View.DataGrid.SelectedItems)
            {
                lTarget.Add(lItem);
            }
        }

        /// <summary>
        /// Raises <see cref="SelectedItemChanged"/>.
        /// </summary>
        /// <param name="pDependencyObject">The control.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnSelectedItemChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            DataControlBase lControl = (DataControlBase)pDependencyObject;
            SelectedItemChangedEventHandler lHandler = lControl.SelectedItemChanged;
            if (lHandler != null)
            {
                lHandler(lControl, new SelectedItemChangedEventArgs(pEventArgs.OldValue, pEventArgs.NewValue));
            }
        }

        /// <summary>
        /// Passes a current item set from outside to the data grid.
        /// </summary>
        /// <param name="pDependencyObject">The control.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnCurrentItemChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            DataControlBase lControl = (DataControlBase)pDependencyObject;
            if (lControl.View != null && pEventArgs.NewValue == null)
            {
                lControl.View.DataGrid.UnselectAll();
            }
        }

        /// <summary>
        /// Replaces the view child.
        /// </summary>
        /// <param name="pDependencyObject">The control.</param>
        /// <param name="pEventArgs">The old and new view.</param>
        private static void OnViewChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            DataControlBase lControl = (DataControlBase)pDependencyObject;
            DataViewBase lOld = pEventArgs.OldValue as DataViewBase;
            if (lOld != null)
            {
                lControl.RemoveVisualChild(lOld);
                lControl.RemoveLogicalChild(lOld);
                lOld.DataControl = null;
            }

            DataViewBase lNew = pEventArgs.NewValue as DataViewBase;
            if (lNew != null)
            {
                lControl.AddLogicalChild(lNew);
                lControl.AddVisualChild(lNew);
                lNew.DataControl = lControl;
                lControl.OnViewAttached(lNew);
                lControl.OnSelectionModeChanged();
            }

            lControl.InvalidateMeasure();
        }

        #endregion
    }

    /// <summary>
    /// A grid of rows and columns. Data row handles are the indexes of the rows in the items source; group rows
    /// have the handles -1, -2, ... in the order they are shown.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Columns")]
    public partial class GridControl : DataControlBase
    {
        #region Fields

        private readonly GridColumnCollection m_Columns = new GridColumnCollection();
        private readonly GridSortInfoCollection m_SortInfo = new GridSortInfoCollection();
        private readonly List<CollectionViewGroup> m_GroupRows = new List<CollectionViewGroup>();
        private readonly List<int> m_VisibleRows = new List<int>();
        private readonly HashSet<string> m_ExpandedGroups = new HashSet<string>();
        private readonly HashSet<int> m_ExpandedMasterRows = new HashSet<int>();
        private readonly HashSet<int> m_SelectedGroupRows = new HashSet<int>();
        private readonly Dictionary<object, int> m_IndexByItem = new Dictionary<object, int>();

        private IList m_Source = new object[0];
        private ListCollectionView m_CollectionView;
        private bool m_IsUpdatingColumns;
        private int m_DataUpdateCount;
        private int m_SelectionLockCount;
        private bool m_SelectionChangedWhileLocked;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a grid with a table view.
        /// </summary>
        public GridControl()
        {
            this.m_Columns.CollectionChanged += this.OnColumnsCollectionChanged;
            this.View = new TableView();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after the rows are grouped or ungrouped.
        /// </summary>
        public event RoutedEventHandler EndGrouping;

        /// <summary>
        /// Raised after the rows are sorted.
        /// </summary>
        public event RoutedEventHandler EndSorting;

        /// <summary>
        /// Raised after the filter changes.
        /// </summary>
        public event RoutedEventHandler FilterChanged;

        /// <summary>
        /// Raised when rows are selected or unselected.
        /// </summary>
        public event GridSelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Raised after a group row is expanded.
        /// </summary>
        public event RowEventHandler GroupRowExpanded;

        /// <summary>
        /// Raised after a group row is collapsed.
        /// </summary>
        public event RowEventHandler GroupRowCollapsed;

        /// <summary>
        /// Raised after the details of a row are expanded.
        /// </summary>
        public event RowEventHandler MasterRowExpanded;

        /// <summary>
        /// Raised after the details of a row are collapsed.
        /// </summary>
        public event RowEventHandler MasterRowCollapsed;

        /// <summary>
        /// Raised to compare two values of a column whose <see cref="GridColumn.SortMode"/> is Custom.
        /// </summary>
        public event CustomColumnSortEventHandler CustomColumnSort;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the columns.
        /// </summary>
        public GridColumnCollection Columns
        {
            get
            {
                return this.m_Columns;
            }
        }

        /// <summary>
        /// Gets the sorted fields, grouped fields first.
        /// </summary>
        public GridSortInfoCollection SortInfo
        {
            get
            {
                return this.m_SortInfo;
            }
        }

        /// <summary>
        /// Gets whether the rows are grouped.
        /// </summary>
        public bool IsGrouped
        {
            get
            {
                return this.m_Columns.Any(x => x.IsGrouped);
            }
        }

        /// <summary>
        /// Gets the number of shown rows: group rows and the data rows of expanded groups.
        /// </summary>
        public int VisibleRowCount
        {
            get
            {
                return this.m_VisibleRows.Count;
            }
        }

        /// <summary>
        /// Gets the logical children: the view and the columns.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> lChildren = new List<object>();
                if (this.View != null)
                {
                    lChildren.Add(this.View);
                }

                lChildren.AddRange(this.m_Columns.Where(x => x.Parent == this));
                return lChildren.GetEnumerator();
            }
        }

        /// <summary>
        /// Gets the sorted and grouped view of the rows.
        /// </summary>
        internal ListCollectionView CollectionView
        {
            get
            {
                return this.m_CollectionView;
            }
        }

        #endregion

        #region Methods: rows

        /// <summary>
        /// Gets the row object of a data row handle.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        /// <returns>The row object, or null for group rows and invalid handles.</returns>
        public object GetRow(int pRowHandle)
        {
            return pRowHandle >= 0 && pRowHandle < this.m_Source.Count ? this.m_Source[pRowHandle] : null;
        }

        /// <summary>
        /// Gets whether a handle belongs to a data row or a group row.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        /// <returns>True for existing rows.</returns>
        public bool IsValidRowHandle(int pRowHandle)
        {
            if (pRowHandle >= 0)
            {
                return pRowHandle < this.m_Source.Count;
            }

            return pRowHandle != InvalidRowHandle && -pRowHandle - 1 < this.m_GroupRows.Count;
        }

        /// <summary>
        /// Gets the handle of the shown row at a position.
        /// </summary>
        /// <param name="pVisibleIndex">The position among the shown rows.</param>
        /// <returns>The row handle, or <see cref="DataControlBase.InvalidRowHandle"/>.</returns>
        public int GetRowHandleByVisibleIndex(int pVisibleIndex)
        {
            return pVisibleIndex >= 0 && pVisibleIndex < this.m_VisibleRows.Count ? this.m_VisibleRows[pVisibleIndex] : InvalidRowHandle;
        }

        /// <summary>
        /// Gets whether a handle belongs to a group row.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        /// <returns>True for group rows.</returns>
        public bool IsGroupRowHandle(int pRowHandle)
        {
            return pRowHandle < 0 && this.IsValidRowHandle(pRowHandle);
        }

        /// <summary>
        /// Gets the number of children of a group row.
        /// </summary>
        /// <param name="pRowHandle">The group row handle.</param>
        /// <returns>The number of child rows (groups or data rows); 0 for data rows.</returns>
        public int GetChildRowCount(int pRowHandle)
        {
            CollectionViewGroup lGroup = this.GetGroup(pRowHandle);
            return lGroup != null ? lGroup.Items.Count : 0;
        }

        /// <summary>
        /// Gets the handle of a child of a group row.
        /// </summary>
        /// <param name="pRowHandle">The group row handle.</param>
        /// <param name="pChildIndex">The index of the child.</param>
        /// <returns>The child row handle, or <see cref="DataControlBase.InvalidRowHandle"/>.</returns>
        public int GetChildRowHandle(int pRowHandle, int pChildIndex)
        {
            CollectionViewGroup lGroup = this.GetGroup(pRowHandle);
            if (lGroup == null || pChildIndex < 0 || pChildIndex >= lGroup.Items.Count)
            {
                return InvalidRowHandle;
            }

            return this.GetRowHandle(lGroup.Items[pChildIndex]);
        }

        /// <summary>
        /// Gets whether a group row is expanded.
        /// </summary>
        /// <param name="pRowHandle">The group row handle.</param>
        /// <returns>True when expanded.</returns>
        public bool IsGroupRowExpanded(int pRowHandle)
        {
            CollectionViewGroup lGroup = this.GetGroup(pRowHandle);
            return lGroup != null && this.m_ExpandedGroups.Contains(this.GetGroupKey(pRowHandle));
        }

        /// <summary>
        /// Expands a group row.
        /// </summary>
        /// <param name="pRowHandle">The group row handle.</param>
        public void ExpandGroupRow(int pRowHandle)
        {
            this.SetGroupRowExpanded(pRowHandle, true);
        }

        /// <summary>
        /// Collapses a group row.
        /// </summary>
        /// <param name="pRowHandle">The group row handle.</param>
        public void CollapseGroupRow(int pRowHandle)
        {
            this.SetGroupRowExpanded(pRowHandle, false);
        }

        /// <summary>
        /// Expands all group rows.
        /// </summary>
        public void ExpandAllGroups()
        {
            for (int i = 0; i < this.m_GroupRows.Count; i++)
            {
                this.SetGroupRowExpanded(-i - 1, true);
            }
        }

        /// <summary>
        /// Collapses all group rows.
        /// </summary>
        public void CollapseAllGroups()
        {
            for (int i = 0; i < this.m_GroupRows.Count; i++)
            {
                this.SetGroupRowExpanded(-i - 1, false);
            }
        }

        /// <summary>
        /// Gets whether the details of a data row are shown.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        /// <returns>True when shown.</returns>
        public bool IsMasterRowExpanded(int pRowHandle)
        {
            return this.m_ExpandedMasterRows.Contains(pRowHandle);
        }

        /// <summary>
        /// Shows the details of a data row.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        public void ExpandMasterRow(int pRowHandle)
        {
            if (pRowHandle >= 0 && this.IsValidRowHandle(pRowHandle) && this.m_ExpandedMasterRows.Add(pRowHandle))
            {
                this.ShowRowDetails(pRowHandle, true);
                this.RaiseRowEvent(this.MasterRowExpanded, pRowHandle);
            }
        }

        /// <summary>
        /// Hides the details of a data row.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        public void CollapseMasterRow(int pRowHandle)
        {
            if (this.m_ExpandedMasterRows.Remove(pRowHandle))
            {
                this.ShowRowDetails(pRowHandle, false);
                this.RaiseRowEvent(this.MasterRowCollapsed, pRowHandle);
            }
        }

        /// <summary>
        /// Stops rebuilding the row handles until <see cref="EndDataUpdate"/>, while many rows change.
        /// </summary>
        public void BeginDataUpdate()
        {
            this.m_DataUpdateCount++;
        }

        /// <summary>
        /// Updates the rows again after <see cref="BeginDataUpdate"/>.
        /// </summary>
        public void EndDataUpdate()
        {
            if (this.m_DataUpdateCount == 0)
            {
                return;
            }

            if (--this.m_DataUpdateCount == 0)
            {
                this.RebuildRows();
            }
        }

        #endregion

        #region Methods: selection

        /// <summary>
        /// Gets the handles of the selected rows: group rows first, then data rows.
        /// </summary>
        /// <returns>The handles.</returns>
        public int[] GetSelectedRowHandles()
        {
            List<int> lHandles = this.m_SelectedGroupRows.Where(this.IsValidRowHandle).OrderByDescending(x => x).ToList();
            foreach (object lItem in this.SelectedItems)
            {
                lHandles.Add(this.GetRowHandle(lItem));
            }

            return lHandles.ToArray();
        }

        /// <summary>
        /// Raises no selection events until <see cref="EndSelection"/>, which raises one if the selection changed.
        /// </summary>
        public void BeginSelection()
        {
            this.m_SelectionLockCount++;
        }

        /// <summary>
        /// Ends <see cref="BeginSelection"/>; raises <see cref="SelectionChanged"/> with Refresh if the selection changed.
        /// </summary>
        public void EndSelection()
        {
            if (this.m_SelectionLockCount == 0 || --this.m_SelectionLockCount > 0)
            {
                return;
            }

            if (this.m_SelectionChangedWhileLocked)
            {
                this.m_SelectionChangedWhileLocked = false;
                this.RaiseSelectionChanged(CollectionChangeAction.Refresh, InvalidRowHandle);
            }
        }

        /// <summary>
        /// Selects a row.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        public void SelectItem(int pRowHandle)
        {
            if (!this.IsValidRowHandle(pRowHandle))
            {
                return;
            }

            if (pRowHandle < 0)
            {
                if (this.m_SelectedGroupRows.Add(pRowHandle))
                {
                    this.RaiseSelectionChanged(CollectionChangeAction.Add, pRowHandle);
                }

                return;
            }

            object lItem = this.GetRow(pRowHandle);
            DataGrid lDataGrid = this.View != null ? this.View.DataGrid : null;
            if (lDataGrid == null || lDataGrid.SelectedItems.Contains(lItem))
            {
                return;
            }

            if (lDataGrid.SelectionMode == DataGridSelectionMode.Single)
            {
                lDataGrid.SelectedItem = lItem;
            }
            else
            {
                lDataGrid.SelectedItems.Add(lItem);
            }
        }

        /// <summary>
        /// Unselects a row.
        /// </summary>
        /// <param name="pRowHandle">The row handle.</param>
        public void UnselectItem(int pRowHandle)
        {
            if (pRowHandle < 0)
            {
                if (this.m_SelectedGroupRows.Remove(pRowHandle))
                {
                    this.RaiseSelectionChanged(CollectionChangeAction.Remove, pRowHandle);
                }

                return;
            }

            object lItem = this.GetRow(pRowHandle);
            DataGrid lDataGrid = this.View != null ? this.View.DataGrid : null;
            if (lDataGrid != null && lItem != null && lDataGrid.SelectedItems.Contains(lItem))
            {
                lDataGrid.SelectedItems.Remove(lItem);
            }
        }

        #endregion

        #region Methods: sorting and grouping

        /// <summary>
        /// Groups the rows by a column, after the columns already grouped.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        /// <param name="pSortOrder">The sort order of the groups.</param>
        public void GroupBy(GridColumn pColumn, ColumnSortOrder pSortOrder)
        {
            this.UpdateColumns(() =>
            {
                if (!pColumn.IsGrouped)
                {
                    pColumn.GroupIndex = this.m_Columns.Count(x => x.IsGrouped);
                }

                pColumn.SortIndex = -1;
                pColumn.SortOrder = pSortOrder == ColumnSortOrder.None ? ColumnSortOrder.Ascending : pSortOrder;
                this.NormalizeIndexes();
            });
            this.ApplySortingAndGrouping(true, true);
        }

        /// <summary>
        /// Ungroups the rows by a column.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        public void UngroupBy(GridColumn pColumn)
        {
            this.UpdateColumns(() =>
            {
                pColumn.GroupIndex = -1;
                pColumn.SortOrder = ColumnSortOrder.None;
                this.NormalizeIndexes();
            });
            this.ApplySortingAndGrouping(true, true);
        }

        /// <summary>
        /// Ungroups the rows.
        /// </summary>
        public void ClearGrouping()
        {
            this.UpdateColumns(() =>
            {
                foreach (GridColumn lColumn in this.m_Columns.Where(x => x.IsGrouped))
                {
                    lColumn.GroupIndex = -1;
                    lColumn.SortOrder = ColumnSortOrder.None;
                }
            });
            this.ApplySortingAndGrouping(true, true);
        }

        /// <summary>
        /// Sorts the rows by a column, after the columns already sorted.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        /// <param name="pSortOrder">The sort order.</param>
        public void SortBy(GridColumn pColumn, ColumnSortOrder pSortOrder)
        {
            this.UpdateColumns(() =>
            {
                if (pSortOrder == ColumnSortOrder.None)
                {
                    pColumn.SortIndex = -1;
                }
                else if (!pColumn.IsGrouped && pColumn.SortIndex < 0)
                {
                    pColumn.SortIndex = this.m_Columns.Count(x => !x.IsGrouped && x.IsSorted && x != pColumn);
                }

                pColumn.SortOrder = pSortOrder;
                this.NormalizeIndexes();
            });
            this.ApplySortingAndGrouping(true, false);
        }

        /// <summary>
        /// Clears the sorting of the columns that are not grouped.
        /// </summary>
        public void ClearSorting()
        {
            this.UpdateColumns(() =>
            {
                foreach (GridColumn lColumn in this.m_Columns.Where(x => !x.IsGrouped && x.IsSorted))
                {
                    lColumn.SortOrder = ColumnSortOrder.None;
                    lColumn.SortIndex = -1;
                }
            });
            this.ApplySortingAndGrouping(true, false);
        }

        /// <summary>
        /// Re-sorts after a column's sort order was set from outside.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        internal void OnColumnSortOrderChanged(GridColumn pColumn)
        {
            if (this.m_IsUpdatingColumns)
            {
                return;
            }

            if (pColumn.IsGrouped)
            {
                // The groups are ordered by the column, so they are built again.
                this.ApplySortingAndGrouping(true, true);
                return;
            }

            this.SortBy(pColumn, pColumn.SortOrder);
        }

        /// <summary>
        /// Re-sorts after a column's sort index was set from outside.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        internal void OnColumnSortIndexChanged(GridColumn pColumn)
        {
            if (this.m_IsUpdatingColumns)
            {
                return;
            }

            this.ApplySortingAndGrouping(true, false);
        }

        /// <summary>
        /// Regroups after a column's group index was set from outside.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        internal void OnColumnGroupIndexChanged(GridColumn pColumn)
        {
            if (this.m_IsUpdatingColumns)
            {
                return;
            }

            this.UpdateColumns(() =>
            {
                if (pColumn.IsGrouped && pColumn.SortOrder == ColumnSortOrder.None)
                {
                    pColumn.SortOrder = ColumnSortOrder.Ascending;
                }
            });
            this.ApplySortingAndGrouping(true, true);
        }

        /// <summary>
        /// Numbers the shown columns again and rebuilds them after a column's visibility, position or template changed.
        /// </summary>
        /// <param name="pChangedColumn">The changed column: a shown column takes the position its visible index names; or null.</param>
        internal void OnColumnsLayoutChanged(GridColumn pChangedColumn)
        {
            if (this.m_IsUpdatingColumns)
            {
                return;
            }

            this.UpdateColumns(() =>
            {
                List<GridColumn> lShown = this.m_Columns.Where(x => x.Visible && x != pChangedColumn).OrderBy(x => x.VisibleIndex < 0 ? int.MaxValue : x.VisibleIndex).ToList();
                if (pChangedColumn != null && pChangedColumn.Visible && this.m_Columns.Contains(pChangedColumn))
                {
                    int lIndex = pChangedColumn.VisibleIndex < 0 ? lShown.Count : Math.Min(pChangedColumn.VisibleIndex, lShown.Count);
                    lShown.Insert(lIndex, pChangedColumn);
                }

                for (int i = 0; i < lShown.Count; i++)
                {
                    lShown[i].VisibleIndex = i;
                }

                foreach (GridColumn lColumn in this.m_Columns.Where(x => !x.Visible))
                {
                    lColumn.VisibleIndex = -1;
                }
            });
            if (this.View != null)
            {
                this.View.RebuildColumns(this);
            }
        }

        /// <summary>
        /// Takes over the column order the user made by dragging the headers.
        /// </summary>
        /// <param name="pVisibleIndexes">The new visible index of each shown column.</param>
        internal void SetVisibleIndexes(IDictionary<GridColumn, int> pVisibleIndexes)
        {
            this.UpdateColumns(() =>
            {
                foreach (KeyValuePair<GridColumn, int> lPair in pVisibleIndexes)
                {
                    lPair.Key.VisibleIndex = lPair.Value;
                }
            });
        }

        /// <summary>
        /// Sorts the rows for a click on a column header: a plain click sorts by that column alone.
        /// </summary>
        /// <param name="pColumn">The column.</param>
        internal void SortByHeaderClick(GridColumn pColumn)
        {
            ColumnSortOrder lSortOrder = pColumn.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            if (pColumn.IsGrouped)
            {
                this.UpdateColumns(() => pColumn.SortOrder = lSortOrder);
                this.ApplySortingAndGrouping(true, true);
                return;
            }

            this.UpdateColumns(() =>
            {
                foreach (GridColumn lColumn in this.m_Columns.Where(x => !x.IsGrouped && x.IsSorted && x != pColumn))
                {
                    lColumn.SortOrder = ColumnSortOrder.None;
                    lColumn.SortIndex = -1;
                }
            });
            this.SortBy(pColumn, lSortOrder);
        }

        #endregion

        #region Methods: layout

        /// <summary>
        /// Writes the layout (columns, sorting, grouping) as XML to a stream.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public override void SaveLayoutToStream(Stream pStream)
        {
            if (this.View != null)
            {
                this.UpdateColumns(this.View.ReadColumnWidths);
            }

            XElement lColumns = new XElement("Columns");
            foreach (GridColumn lColumn in this.m_Columns)
            {
                lColumns.Add(new XElement(
                    "Column",
                    new XAttribute("FieldName", lColumn.FieldName ?? string.Empty),
                    new XAttribute("Visible", lColumn.Visible),
                    new XAttribute("VisibleIndex", lColumn.VisibleIndex),
                    new XAttribute("Width", lColumn.Width.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("SortOrder", lColumn.SortOrder),
                    new XAttribute("SortIndex", lColumn.SortIndex),
                    new XAttribute("GroupIndex", lColumn.GroupIndex)));
            }

            new XDocument(new XElement("XtraSerializer", new XAttribute("application", "GridControl"), lColumns)).Save(pStream);
        }

        /// <summary>
        /// Reads a layout written by <see cref="SaveLayoutToStream"/>; throws when the stream holds no valid layout.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public override void RestoreLayoutFromStream(Stream pStream)
        {
            XDocument lDocument = XDocument.Load(pStream);
            XElement lColumns = lDocument.Root.Element("Columns");
            if (lDocument.Root.Name != "XtraSerializer" || lColumns == null)
            {
                throw new InvalidDataException("The stream holds no grid layout.");
            }

            this.UpdateColumns(() =>
            {
                foreach (XElement lElement in lColumns.Elements("Column"))
                {
                    GridColumn lColumn = this.m_Columns[(string)lElement.Attribute("FieldName")];
                    if (lColumn == null)
                    {
                        continue;
                    }

                    lColumn.Visible = (bool)lElement.Attribute("Visible");
                    lColumn.VisibleIndex = (int)lElement.Attribute("VisibleIndex");
                    lColumn.Width = double.Parse((string)lElement.Attribute("Width"), CultureInfo.InvariantCulture);
                    lColumn.SortOrder = (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), (string)lElement.Attribute("SortOrder"));
                    lColumn.SortIndex = (int)lElement.Attribute("SortIndex");
                    lColumn.GroupIndex = (int)lElement.Attribute("GroupIndex");
                }

                this.NormalizeIndexes();
            });
            if (this.View != null)
            {
                this.View.RebuildColumns(this);
            }

            this.ApplySortingAndGrouping(true, true);
        }

        #endregion

        #region Methods: internal

        /// <summary>
        /// Gets the handle of a row object or group.
        /// </summary>
        /// <param name="pItem">A row object or a <see cref="CollectionViewGroup"/>.</param>
        /// <returns>The handle, or <see cref="DataControlBase.InvalidRowHandle"/>.</returns>
        internal int GetRowHandle(object pItem)
        {
            CollectionViewGroup lGroup = pItem as CollectionViewGroup;
            if (lGroup != null)
            {
                int lIndex = this.m_GroupRows.IndexOf(lGroup);
                return lIndex >= 0 ? -lIndex - 1 : InvalidRowHandle;
            }

            int lHandle;
            if (pItem != null && this.m_IndexByItem.TryGetValue(pItem, out lHandle))
            {
                return lHandle;
            }

            lHandle = pItem != null ? this.m_Source.IndexOf(pItem) : -1;
            return lHandle >= 0 ? lHandle : InvalidRowHandle;
        }

        /// <summary>
        /// Gets the value of a field of a row object.
        /// </summary>
        /// <param name="pRow">The row object.</param>
        /// <param name="pFieldName">The field name (a property path of plain property names).</param>
        /// <returns>The value, or null.</returns>
        internal static object GetFieldValue(object pRow, string pFieldName)
        {
            object lValue = pRow;
            if (string.IsNullOrEmpty(pFieldName))
            {
                return null;
            }

            foreach (string lPart in pFieldName.Split('.'))
            {
                if (lValue == null)
                {
                    return null;
                }

                PropertyDescriptor lProperty = TypeDescriptor.GetProperties(lValue)[lPart];
                lValue = lProperty != null ? lProperty.GetValue(lValue) : null;
            }

            return lValue;
        }

        /// <summary>
        /// Sets up a new view for the rows and columns.
        /// </summary>
        /// <param name="pView">The view.</param>
        protected override void OnViewAttached(DataViewBase pView)
        {
            pView.DataGrid.ItemsSource = this.m_CollectionView;
            pView.RebuildColumns(this);
            this.ShowDetailDescriptor(pView);
        }

        /// <summary>
        /// Builds the view of the new rows.
        /// </summary>
        protected override void OnItemsSourceChanged()
        {
            if (this.m_CollectionView != null)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)this.m_CollectionView).CollectionChanged -= this.OnCollectionViewChanged;
            }

            object lItemsSource = this.ItemsSource;
            IListSource lListSource = lItemsSource as IListSource;
            if (lListSource != null)
            {
                lItemsSource = lListSource.GetList();
            }

            IList lList = lItemsSource as IList;
            if (lList == null && lItemsSource is IEnumerable)
            {
                lList = ((IEnumerable)lItemsSource).Cast<object>().ToList();
            }

            System.Collections.Specialized.INotifyCollectionChanged lOldSource = this.m_Source as System.Collections.Specialized.INotifyCollectionChanged;
            if (lOldSource != null)
            {
                lOldSource.CollectionChanged -= this.OnSourceCollectionChanged;
            }

            this.m_Source = lList ?? new object[0];
            System.Collections.Specialized.INotifyCollectionChanged lNewSource = this.m_Source as System.Collections.Specialized.INotifyCollectionChanged;
            if (lNewSource != null)
            {
                // Subscribed before the collection view, so that the source indexes are current when the view sorts.
                lNewSource.CollectionChanged += this.OnSourceCollectionChanged;
            }

            this.RebuildIndex();
            this.m_CollectionView = new ListCollectionView(this.m_Source);
            ((System.Collections.Specialized.INotifyCollectionChanged)this.m_CollectionView).CollectionChanged += this.OnCollectionViewChanged;
            this.m_ExpandedMasterRows.Clear();
            this.m_SelectedGroupRows.Clear();
            if (this.View != null)
            {
                this.View.DataGrid.ItemsSource = this.m_CollectionView;
            }

            if (this.m_Columns.Count == 0 && this.View != null)
            {
                this.View.RebuildColumns(this);
            }

            this.ApplySortingAndGrouping(false, false);
        }

        /// <summary>
        /// Raises <see cref="SelectionChanged"/> for a change of the data grid's selection.
        /// </summary>
        /// <param name="pEventArgs">The data grid's change.</param>
        internal void OnDataGridSelectionChanged(SelectionChangedEventArgs pEventArgs)
        {
            CollectionChangeAction lAction = pEventArgs.RemovedItems.Count == 0 ? CollectionChangeAction.Add : pEventArgs.AddedItems.Count == 0 ? CollectionChangeAction.Remove : CollectionChangeAction.Refresh;
            IList lItems = lAction == CollectionChangeAction.Remove ? pEventArgs.RemovedItems : pEventArgs.AddedItems;
            int lHandle = lItems.Count == 1 ? this.GetRowHandle(lItems[0]) : InvalidRowHandle;
            this.RaiseSelectionChanged(lAction, lHandle);
        }

        /// <summary>
        /// Raises <see cref="CustomColumnSort"/>.
        /// </summary>
        /// <param name="pEventArgs">The event arguments.</param>
        internal void RaiseCustomColumnSort(CustomColumnSortEventArgs pEventArgs)
        {
            CustomColumnSortEventHandler lHandler = this.CustomColumnSort;
            if (lHandler != null)
            {
                lHandler(this, pEventArgs);
            }
        }

        /// <summary>
        /// Raises <see cref="FilterChanged"/>.
        /// </summary>
        internal void RaiseFilterChanged()
        {
            RoutedEventHandler lHandler = this.FilterChanged;
            if (lHandler != null)
            {
                lHandler(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Gets the group of a group row handle.
        /// </summary>
        /// <param name="pRowHandle">The handle.</param>
        /// <returns>The group, or null.</returns>
        private CollectionViewGroup GetGroup(int pRowHandle)
        {
            return this.IsGroupRowHandle(pRowHandle) ? this.m_GroupRows[-pRowHandle - 1] : null;
        }

        /// <summary>
        /// Gets a key of a group row that stays the same when the rows are regrouped: the names of the group and its parents.
        /// </summary>
        /// <param name="pRowHandle">The handle.</param>
        /// <returns>The key.</returns>
        private string GetGroupKey(int pRowHandle)
        {
            CollectionViewGroup lGroup = this.GetGroup(pRowHandle);
            List<string> lNames = new List<string>();
            while (lGroup != null)
            {
                lNames.Insert(0, Convert.ToString(lGroup.Name, CultureInfo.InvariantCulture));
                lGroup = this.m_GroupRows.FirstOrDefault(x => x.Items.Contains(lGroup));
            }

            return string.Join("\u001f", lNames);
        }

        /// <summary>
        /// Expands or collapses a group row.
        /// </summary>
        /// <param name="pRowHandle">The handle.</param>
        /// <param name="pExpanded">True to expand.</param>
        private void SetGroupRowExpanded(int pRowHandle, bool pExpanded)
        {
            if (!this.IsGroupRowHandle(pRowHandle))
            {
                return;
            }

            string lKey = this.GetGroupKey(pRowHandle);
            bool lChanged = pExpanded ? this.m_ExpandedGroups.Add(lKey) : this.m_ExpandedGroups.Remove(lKey);
            if (!lChanged)
            {
                return;
            }

            this.RebuildVisibleRows();
            this.RaiseRowEvent(pExpanded ? this.GroupRowExpanded : this.GroupRowCollapsed, pRowHandle);
        }

        /// <summary>
        /// Shows or hides the details row of a data row in the data grid.
        /// </summary>
        /// <param name="pRowHandle">The handle.</param>
        /// <param name="pVisible">True to show.</param>
        private void ShowRowDetails(int pRowHandle, bool pVisible)
        {
            if (this.View == null)
            {
                return;
            }

            DataGridRow lRow = this.View.DataGrid.ItemContainerGenerator.ContainerFromItem(this.GetRow(pRowHandle)) as DataGridRow;
            if (lRow != null)
            {
                lRow.DetailsVisibility = pVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Raises a row event.
        /// </summary>
        /// <param name="pHandler">The handlers.</param>
        /// <param name="pRowHandle">The row handle.</param>
        private void RaiseRowEvent(RowEventHandler pHandler, int pRowHandle)
        {
            if (pHandler != null)
            {
                pHandler(this, new RowEventArgs(pRowHandle, this.GetRow(pRowHandle)));
            }
        }

        /// <summary>
        /// Raises <see cref="SelectionChanged"/>, or remembers the change while selection events are held back.
        /// </summary>
        /// <param name="pAction">The kind of change.</param>
        /// <param name="pRowHandle">The row handle added or removed.</param>
        private void RaiseSelectionChanged(CollectionChangeAction pAction, int pRowHandle)
        {
            if (this.m_SelectionLockCount > 0)
            {
                this.m_SelectionChangedWhileLocked = true;
                return;
            }

            GridSelectionChangedEventHandler lHandler = this.SelectionChanged;
            if (lHandler != null)
            {
                lHandler(this, new GridSelectionChangedEventArgs(pAction, pRowHandle));
            }
        }

        /// <summary>
        /// Changes columns without reacting to each change.
        /// </summary>
        /// <param name="pAction">The changes.</param>
        private void UpdateColumns(Action pAction)
        {
            bool lWasUpdating = this.m_IsUpdatingColumns;
            this.m_IsUpdatingColumns = true;
            try
            {
                pAction();
            }
            finally
            {
                this.m_IsUpdatingColumns = lWasUpdating;
            }
        }

        /// <summary>
        /// Numbers the group and sort indexes without gaps.
        /// </summary>
        private void NormalizeIndexes()
        {
            List<GridColumn> lGrouped = this.m_Columns.Where(x => x.GroupIndex >= 0).OrderBy(x => x.GroupIndex).ToList();
            for (int i = 0; i < lGrouped.Count; i++)
            {
                lGrouped[i].GroupIndex = i;
            }

            List<GridColumn> lSorted = this.m_Columns.Where(x => !x.IsGrouped && x.SortOrder != ColumnSortOrder.None).OrderBy(x => x.SortIndex < 0 ? int.MaxValue : x.SortIndex).ToList();
            for (int i = 0; i < lSorted.Count; i++)
            {
                lSorted[i].SortIndex = i;
            }

            foreach (GridColumn lColumn in this.m_Columns.Where(x => x.IsGrouped || x.SortOrder == ColumnSortOrder.None))
            {
                lColumn.SortIndex = -1;
            }
        }

        /// <summary>
        /// Sorts and groups the rows as the columns say, and raises the end events.
        /// </summary>
        /// <param name="pRaiseEndSorting">True to raise <see cref="EndSorting"/>.</param>
        /// <param name="pRaiseEndGrouping">True to raise <see cref="EndGrouping"/>.</param>
        private void ApplySortingAndGrouping(bool pRaiseEndSorting, bool pRaiseEndGrouping)
        {
            this.m_SelectedGroupRows.Clear();
            List<GridColumn> lGroupColumns = this.m_Columns.Where(x => x.IsGrouped).OrderBy(x => x.GroupIndex).ToList();
            List<GridColumn> lSortColumns = lGroupColumns.Concat(this.m_Columns.Where(x => !x.IsGrouped && x.IsSorted).OrderBy(x => x.SortIndex)).ToList();
            this.m_SortInfo.Clear();
            foreach (GridColumn lColumn in lSortColumns)
            {
                this.m_SortInfo.Add(new GridSortInfo(lColumn.FieldName, lColumn.SortOrder));
            }

            if (this.m_CollectionView != null)
            {
                using (this.m_CollectionView.DeferRefresh())
                {
                    this.m_CollectionView.GroupDescriptions.Clear();
                    foreach (GridColumn lColumn in lGroupColumns)
                    {
                        this.m_CollectionView.GroupDescriptions.Add(new PropertyGroupDescription(lColumn.FieldName));
                    }

                    this.m_CollectionView.CustomSort = lSortColumns.Count > 0 ? new RowComparer(this, lSortColumns) : null;
                }
            }

            if (this.View != null)
            {
                this.View.ShowSortOrders(this);
            }

            this.RebuildRows();
            if (pRaiseEndSorting && this.EndSorting != null)
            {
                this.EndSorting(this, new RoutedEventArgs());
            }

            if (pRaiseEndGrouping && this.EndGrouping != null)
            {
                this.EndGrouping(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Rebuilds the row handles after the rows changed.
        /// </summary>
        /// <param name="pSender">The collection view.</param>
        /// <param name="pEventArgs">The change.</param>
        private void OnCollectionViewChanged(object pSender, System.Collections.Specialized.NotifyCollectionChangedEventArgs pEventArgs)
        {
            if (this.m_DataUpdateCount == 0)
            {
                this.RebuildRows();
            }
        }

        /// <summary>
        /// Rebuilds the source indexes, the group rows and the shown rows.
        /// </summary>
        private void RebuildRows()
        {
            this.RebuildIndex();
            if (this.m_DataUpdateCount > 0)
            {
                return;
            }

            this.m_GroupRows.Clear();
            if (this.m_CollectionView != null && this.m_CollectionView.Groups != null)
            {
                this.AddGroupRows(this.m_CollectionView.Groups);
            }

            this.m_SelectedGroupRows.RemoveWhere(x => !this.IsValidRowHandle(x));
            this.m_ExpandedMasterRows.RemoveWhere(x => !this.IsValidRowHandle(x));
            this.RebuildVisibleRows();
        }

        /// <summary>
        /// Rebuilds the source index of each row object.
        /// </summary>
        private void RebuildIndex()
        {
            this.m_IndexByItem.Clear();
            for (int i = 0; i < this.m_Source.Count; i++)
            {
                object lItem = this.m_Source[i];
                if (lItem != null && !this.m_IndexByItem.ContainsKey(lItem))
                {
                    this.m_IndexByItem.Add(lItem, i);
                }
            }
        }

        /// <summary>
        /// Keeps the source indexes current when rows are added or removed.
        /// </summary>
        /// <param name="pSender">The source.</param>
        /// <param name="pEventArgs">The change.</param>
        private void OnSourceCollectionChanged(object pSender, System.Collections.Specialized.NotifyCollectionChangedEventArgs pEventArgs)
        {
            this.RebuildIndex();
        }

        /// <summary>
        /// Adds groups and their sub-groups, depth first.
        /// </summary>
        /// <param name="pGroups">The groups.</param>
        private void AddGroupRows(IEnumerable pGroups)
        {
            foreach (CollectionViewGroup lGroup in pGroups.OfType<CollectionViewGroup>())
            {
                this.m_GroupRows.Add(lGroup);
                if (!lGroup.IsBottomLevel)
                {
                    this.AddGroupRows(lGroup.Items);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list of shown rows: group rows and the rows of expanded groups.
        /// </summary>
        private void RebuildVisibleRows()
        {
            this.m_VisibleRows.Clear();
            if (this.m_CollectionView == null)
            {
                return;
            }

            if (this.m_CollectionView.Groups == null || this.m_CollectionView.GroupDescriptions.Count == 0)
            {
                foreach (object lItem in this.m_CollectionView)
                {
                    this.m_VisibleRows.Add(this.GetRowHandle(lItem));
                }

                return;
            }

            this.AddVisibleRows(this.m_CollectionView.Groups);
        }

        /// <summary>
        /// Adds the shown rows of groups.
        /// </summary>
        /// <param name="pItems">Groups or row objects.</param>
        private void AddVisibleRows(IEnumerable pItems)
        {
            foreach (object lItem in pItems)
            {
                int lHandle = this.GetRowHandle(lItem);
                this.m_VisibleRows.Add(lHandle);
                CollectionViewGroup lGroup = lItem as CollectionViewGroup;
                if (lGroup != null && this.m_ExpandedGroups.Contains(this.GetGroupKey(lHandle)))
                {
                    this.AddVisibleRows(lGroup.Items);
                }
            }
        }

        /// <summary>
        /// Gives added columns their owner and rebuilds the shown columns.
        /// </summary>
        /// <param name="pSender">The columns.</param>
        /// <param name="pEventArgs">The change.</param>
        private void OnColumnsCollectionChanged(object pSender, System.Collections.Specialized.NotifyCollectionChangedEventArgs pEventArgs)
        {
            if (pEventArgs.OldItems != null)
            {
                foreach (GridColumn lColumn in pEventArgs.OldItems)
                {
                    lColumn.Owner = null;
                    this.RemoveLogicalChild(lColumn);
                }
            }

            if (pEventArgs.NewItems != null)
            {
                foreach (GridColumn lColumn in pEventArgs.NewItems)
                {
                    lColumn.Owner = this;
                    if (lColumn.Parent == null)
                    {
                        this.AddLogicalChild(lColumn);
                    }
                }
            }

            this.OnColumnsLayoutChanged(null);
            if (this.m_Columns.Any(x => x.IsGrouped || x.IsSorted))
            {
                this.UpdateColumns(() =>
                {
                    foreach (GridColumn lColumn in this.m_Columns.Where(x => x.IsGrouped && x.SortOrder == ColumnSortOrder.None))
                    {
                        lColumn.SortOrder = ColumnSortOrder.Ascending;
                    }

                    this.NormalizeIndexes();
                });
                this.ApplySortingAndGrouping(false, false);
            }
        }

        #endregion

        /// <summary>
        /// Compares rows by the sorted and grouped columns, then by source index.
        /// </summary>
        private sealed class RowComparer : IComparer
        {
            private readonly GridControl m_Grid;
            private readonly List<GridColumn> m_Columns;

            /// <summary>
            /// Creates the comparer.
            /// </summary>
            /// <param name="pGrid">The grid.</param>
            /// <param name="pColumns">The columns, most significant first.</param>
            public RowComparer(GridControl pGrid, List<GridColumn> pColumns)
            {
                this.m_Grid = pGrid;
                this.m_Columns = pColumns;
            }

            /// <summary>
            /// Compares two rows.
            /// </summary>
            /// <param name="pX">The first row.</param>
            /// <param name="pY">The second row.</param>
            /// <returns>Negative, zero or positive.</returns>
            public int Compare(object pX, object pY)
            {
                int lIndex1 = this.m_Grid.GetRowHandle(pX);
                int lIndex2 = this.m_Grid.GetRowHandle(pY);
                foreach (GridColumn lColumn in this.m_Columns)
                {
                    object lValue1 = GetFieldValue(pX, lColumn.FieldName);
                    object lValue2 = GetFieldValue(pY, lColumn.FieldName);
                    int lResult;
                    CustomColumnSortEventArgs lEventArgs = null;
                    if (lColumn.SortMode == ColumnSortMode.Custom)
                    {
                        lEventArgs = new CustomColumnSortEventArgs(this.m_Grid, lColumn, lIndex1, lIndex2, lValue1, lValue2, lColumn.SortOrder);
                        this.m_Grid.RaiseCustomColumnSort(lEventArgs);
                    }

                    if (lEventArgs != null && lEventArgs.Handled)
                    {
                        lResult = lEventArgs.Result;
                    }
                    else if (lColumn.SortMode == ColumnSortMode.DisplayText)
                    {
                        lResult = string.Compare(Convert.ToString(lValue1, CultureInfo.CurrentCulture), Convert.ToString(lValue2, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
                    }
                    else
                    {
                        lResult = CompareValues(lValue1, lValue2);
                    }

                    if (lResult != 0)
                    {
                        return lColumn.SortOrder == ColumnSortOrder.Descending ? -lResult : lResult;
                    }
                }

                return lIndex1.CompareTo(lIndex2);
            }

            /// <summary>
            /// Compares two values; null first, incomparable values by their text.
            /// </summary>
            /// <param name="pValue1">The first value.</param>
            /// <param name="pValue2">The second value.</param>
            /// <returns>Negative, zero or positive.</returns>
            private static int CompareValues(object pValue1, object pValue2)
            {
                if (pValue1 == null || pValue2 == null)
                {
                    return pValue1 == null ? (pValue2 == null ? 0 : -1) : 1;
                }

                try
                {
                    return Comparer.Default.Compare(pValue1, pValue2);
                }
                catch (ArgumentException)
                {
                    return string.Compare(pValue1.ToString(), pValue2.ToString(), StringComparison.CurrentCulture);
                }
            }
        }
    }
}
