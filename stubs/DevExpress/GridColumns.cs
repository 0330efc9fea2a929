// Stand-in for DevExpress.Xpf.Grid columns: BaseColumn, GridColumn (registered dependency properties for visibility, sorting and grouping), GridColumnCollection and sort info.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Data;

    /// <summary>
    /// Base class of grid columns.
    /// </summary>
    public abstract class BaseColumn : FrameworkContentElement
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Visible"/> property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(BaseColumn), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColumnLayoutChanged));

        /// <summary>
        /// Identifies the <see cref="Header"/> property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(BaseColumn));

        /// <summary>
        /// Identifies the <see cref="Width"/> property.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(BaseColumn), new FrameworkPropertyMetadata(double.NaN, OnColumnLayoutChanged));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the column is shown.
        /// </summary>
        public bool Visible
        {
            get
            {
                return (bool)this.GetValue(VisibleProperty);
            }

            set
            {
                this.SetValue(VisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the header of the column.
        /// </summary>
        public object Header
        {
            get
            {
                return this.GetValue(HeaderProperty);
            }

            set
            {
                this.SetValue(HeaderProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the column; NaN sizes it to its cells.
        /// </summary>
        public double Width
        {
            get
            {
                return (double)this.GetValue(WidthProperty);
            }

            set
            {
                this.SetValue(WidthProperty, value);
            }
        }

        /// <summary>
        /// Gets the grid that owns the column.
        /// </summary>
        internal GridControl Owner { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Lets the owner rebuild its shown columns.
        /// </summary>
        /// <param name="pDependencyObject">The column.</param>
        /// <param name="pEventArgs">The change.</param>
        protected static void OnColumnLayoutChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            BaseColumn lColumn = (BaseColumn)pDependencyObject;
            if (lColumn.Owner != null)
            {
                lColumn.Owner.OnColumnsLayoutChanged(lColumn as GridColumn);
            }
        }

        #endregion
    }

    /// <summary>
    /// How a column is sorted.
    /// </summary>
    public enum ColumnSortMode
    {
        /// <summary>By value.</summary>
        Default,

        /// <summary>By display text.</summary>
        DisplayText,

        /// <summary>By the <see cref="GridControl.CustomColumnSort"/> event.</summary>
        Custom
    }

    /// <summary>
    /// A column of a <see cref="GridControl"/>, bound to a field of the rows.
    /// </summary>
    public class GridColumn : BaseColumn
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="FieldName"/> property.
        /// </summary>
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(GridColumn), new FrameworkPropertyMetadata(null, OnColumnLayoutChanged));

        /// <summary>
        /// Identifies the <see cref="VisibleIndex"/> property.
        /// </summary>
        public static readonly DependencyProperty VisibleIndexProperty = DependencyProperty.Register("VisibleIndex", typeof(int), typeof(GridColumn), new FrameworkPropertyMetadata(-1, OnColumnLayoutChanged));

        /// <summary>
        /// Identifies the <see cref="AllowMoving"/> property.
        /// </summary>
        public static readonly DependencyProperty AllowMovingProperty = DependencyProperty.Register("AllowMoving", typeof(bool?), typeof(GridColumn), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="SortOrder"/> property.
        /// </summary>
        public static readonly DependencyProperty SortOrderProperty = DependencyProperty.Register("SortOrder", typeof(ColumnSortOrder), typeof(GridColumn), new FrameworkPropertyMetadata(ColumnSortOrder.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSortOrderChanged));

        /// <summary>
        /// Identifies the <see cref="SortIndex"/> property.
        /// </summary>
        public static readonly DependencyProperty SortIndexProperty = DependencyProperty.Register("SortIndex", typeof(int), typeof(GridColumn), new FrameworkPropertyMetadata(-1, OnSortIndexChanged));

        /// <summary>
        /// Identifies the <see cref="SortMode"/> property.
        /// </summary>
        public static readonly DependencyProperty SortModeProperty = DependencyProperty.Register("SortMode", typeof(ColumnSortMode), typeof(GridColumn), new FrameworkPropertyMetadata(ColumnSortMode.Default));

        /// <summary>
        /// Identifies the <see cref="GroupIndex"/> property.
        /// </summary>
        public static readonly DependencyProperty GroupIndexProperty = DependencyProperty.Register("GroupIndex", typeof(int), typeof(GridColumn), new FrameworkPropertyMetadata(-1, OnGroupIndexChanged));

        /// <summary>
        /// Identifies the read-only <see cref="IsSorted"/> property.
        /// </summary>
        private static readonly DependencyPropertyKey IsSortedPropertyKey = DependencyProperty.RegisterReadOnly("IsSorted", typeof(bool), typeof(GridColumn), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsSorted"/> property.
        /// </summary>
        public static readonly DependencyProperty IsSortedProperty = IsSortedPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the read-only <see cref="IsGrouped"/> property.
        /// </summary>
        private static readonly DependencyPropertyKey IsGroupedPropertyKey = DependencyProperty.RegisterReadOnly("IsGrouped", typeof(bool), typeof(GridColumn), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsGrouped"/> property.
        /// </summary>
        public static readonly DependencyProperty IsGroupedProperty = IsGroupedPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the <see cref="AllowPrinting"/> property.
        /// </summary>
        public static readonly DependencyProperty AllowPrintingProperty = DependencyProperty.Register("AllowPrinting", typeof(bool), typeof(GridColumn), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Identifies the <see cref="PrintCellStyle"/> property.
        /// </summary>
        public static readonly DependencyProperty PrintCellStyleProperty = DependencyProperty.Register("PrintCellStyle", typeof(Style), typeof(GridColumn));

        /// <summary>
        /// Identifies the <see cref="CellTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GridColumn), new FrameworkPropertyMetadata(null, OnColumnLayoutChanged));

        /// <summary>
        /// Identifies the <see cref="CellTemplateSelector"/> property.
        /// </summary>
        public static readonly DependencyProperty CellTemplateSelectorProperty = DependencyProperty.Register("CellTemplateSelector", typeof(DataTemplateSelector), typeof(GridColumn), new FrameworkPropertyMetadata(null, OnColumnLayoutChanged));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the row property shown in the column.
        /// </summary>
        public string FieldName
        {
            get
            {
                return (string)this.GetValue(FieldNameProperty);
            }

            set
            {
                this.SetValue(FieldNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the position of the column among the shown columns.
        /// </summary>
        public int VisibleIndex
        {
            get
            {
                return (int)this.GetValue(VisibleIndexProperty);
            }

            set
            {
                this.SetValue(VisibleIndexProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the column can be moved; null takes the grid's setting (allowed).
        /// </summary>
        public bool? AllowMoving
        {
            get
            {
                return (bool?)this.GetValue(AllowMovingProperty);
            }

            set
            {
                this.SetValue(AllowMovingProperty, value);
            }
        }

        /// <summary>
        /// Gets whether the column can be moved.
        /// </summary>
        public bool ActualAllowMoving
        {
            get
            {
                return this.AllowMoving ?? true;
            }
        }

        /// <summary>
        /// Gets or sets the sort order of the column.
        /// </summary>
        public ColumnSortOrder SortOrder
        {
            get
            {
                return (ColumnSortOrder)this.GetValue(SortOrderProperty);
            }

            set
            {
                this.SetValue(SortOrderProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the position of the column among the sorted columns; -1 when not sorted.
        /// </summary>
        public int SortIndex
        {
            get
            {
                return (int)this.GetValue(SortIndexProperty);
            }

            set
            {
                this.SetValue(SortIndexProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets how the column is sorted.
        /// </summary>
        public ColumnSortMode SortMode
        {
            get
            {
                return (ColumnSortMode)this.GetValue(SortModeProperty);
            }

            set
            {
                this.SetValue(SortModeProperty, value);
            }
        }

        /// <summary>
        /// Gets whether the column is sorted.
        /// </summary>
        public bool IsSorted
        {
            get
            {
                return (bool)this.GetValue(IsSortedProperty);
            }
        }

        /// <summary>
        /// Gets or sets the position of the column among the grouped columns; -1 when not grouped.
        /// </summary>
        public int GroupIndex
        {
            get
            {
                return (int)this.GetValue(GroupIndexProperty);
            }

            set
            {
                this.SetValue(GroupIndexProperty, value);
            }
        }

        /// <summary>
        /// Gets whether the rows are grouped by the column.
        /// </summary>
        public bool IsGrouped
        {
            get
            {
                return (bool)this.GetValue(IsGroupedProperty);
            }
        }

        /// <summary>
        /// Gets or sets whether the column is printed and exported.
        /// </summary>
        public bool AllowPrinting
        {
            get
            {
                return (bool)this.GetValue(AllowPrintingProperty);
            }

            set
            {
                this.SetValue(AllowPrintingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the style of the printed cells.
        /// </summary>
        public Style PrintCellStyle
        {
            get
            {
                return (Style)this.GetValue(PrintCellStyleProperty);
            }

            set
            {
                this.SetValue(PrintCellStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the template of the cells; its data context is an <see cref="EditGridCellData"/>.
        /// </summary>
        public DataTemplate CellTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(CellTemplateProperty);
            }

            set
            {
                this.SetValue(CellTemplateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selector of the cell template; it is given an <see cref="EditGridCellData"/>.
        /// </summary>
        public DataTemplateSelector CellTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)this.GetValue(CellTemplateSelectorProperty);
            }

            set
            {
                this.SetValue(CellTemplateSelectorProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps <see cref="IsSorted"/> and the sort index in step with the sort order, and lets the grid re-sort.
        /// </summary>
        /// <param name="pDependencyObject">The column.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnSortOrderChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            GridColumn lColumn = (GridColumn)pDependencyObject;
            lColumn.SetValue(IsSortedPropertyKey, (ColumnSortOrder)pEventArgs.NewValue != ColumnSortOrder.None);
            if (lColumn.Owner != null)
            {
                lColumn.Owner.OnColumnSortOrderChanged(lColumn);
            }
        }

        /// <summary>
        /// Lets the grid re-sort when the sort index is set from outside.
        /// </summary>
        /// <param name="pDependencyObject">The column.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnSortIndexChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            GridColumn lColumn = (GridColumn)pDependencyObject;
            if (lColumn.Owner != null)
            {
                lColumn.Owner.OnColumnSortIndexChanged(lColumn);
            }
        }

        /// <summary>
        /// Keeps <see cref="IsGrouped"/> in step with the group index, and lets the grid regroup.
        /// </summary>
        /// <param name="pDependencyObject">The column.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnGroupIndexChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            GridColumn lColumn = (GridColumn)pDependencyObject;
            lColumn.SetValue(IsGroupedPropertyKey, (int)pEventArgs.NewValue >= 0);
            if (lColumn.Owner != null)
            {
                lColumn.Owner.OnColumnGroupIndexChanged(lColumn);
            }
        }

        #endregion
    }

    /// <summary>
    /// The columns of a grid.
    /// </summary>
    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        /// <summary>
        /// Gets the column bound to a field, or null.
        /// </summary>
        /// <param name="pFieldName">The field name.</param>
        /// <returns>The column, or null.</returns>
        public GridColumn this[string pFieldName]
        {
            get
            {
                return this.FirstOrDefault(x => x.FieldName == pFieldName);
            }
        }
    }

    /// <summary>
    /// A sorted field of a grid.
    /// </summary>
    public class GridSortInfo
    {
        /// <summary>
        /// Creates the sort info for a field.
        /// </summary>
        /// <param name="pFieldName">The field name.</param>
        /// <param name="pSortOrder">The sort order.</param>
        public GridSortInfo(string pFieldName, ColumnSortOrder pSortOrder)
        {
            this.FieldName = pFieldName;
            this.SortOrder = pSortOrder;
        }

        /// <summary>
        /// Gets or sets the sorted field.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the sort order.
        /// </summary>
        public ColumnSortOrder SortOrder { get; set; }
    }

    /// <summary>
    /// The sorted fields of a grid, grouped fields first.
    /// </summary>
    public class GridSortInfoCollection : ObservableCollection<GridSortInfo>
    {
    }
}
