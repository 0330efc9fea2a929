// Stand-in for DevExpress.Xpf.Grid views: DataViewBase, TableView, CardView and TreeListView, each showing the grid's rows in a plain WPF DataGrid under a search box, with hit tests and exports.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using DevExpress.Data;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting;

    /// <summary>
    /// Base class of the views of a grid: shows the rows in a data grid.
    /// </summary>
    public abstract class DataViewBase : Control
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="SearchString"/> property.
        /// </summary>
        public static readonly DependencyProperty SearchStringProperty = DependencyProperty.Register("SearchString", typeof(string), typeof(DataViewBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataViewBase)d).OnSearchStringChanged()));

        /// <summary>
        /// Identifies the <see cref="ShowSearchPanel"/> property.
        /// </summary>
        public static readonly DependencyProperty ShowSearchPanelProperty = DependencyProperty.Register("ShowSearchPanel", typeof(bool), typeof(DataViewBase), new FrameworkPropertyMetadata(false, (d, e) => ((DataViewBase)d).OnShowSearchPanelChanged()));

        #endregion

        #region Fields

        private readonly DataGrid m_DataGrid;
        private readonly DockPanel m_Root = new DockPanel();
        private readonly Dictionary<DataGridColumn, GridColumn> m_ColumnByDataGridColumn = new Dictionary<DataGridColumn, GridColumn>();
        private DataControlBase m_DataControl;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the view: the search panel (a text box bound to <see cref="SearchString"/>) above the data grid.
        /// </summary>
        protected DataViewBase()
        {
            this.m_DataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                HeadersVisibility = DataGridHeadersVisibility.Column
            };
            this.m_DataGrid.Sorting += this.OnDataGridSorting;
            this.m_DataGrid.ColumnReordered += this.OnDataGridColumnReordered;
            this.m_DataGrid.SelectionChanged += this.OnDataGridSelectionChanged;
            TextBox lSearchPanel = new TextBox { Margin = new Thickness(2) };
            lSearchPanel.SetBinding(TextBox.TextProperty, new Binding { Source = this, Path = new PropertyPath(SearchStringProperty), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            lSearchPanel.SetBinding(VisibilityProperty, new Binding { Source = this, Path = new PropertyPath(ShowSearchPanelProperty), Converter = new BooleanToVisibilityConverter() });
            DockPanel.SetDock(lSearchPanel, Dock.Top);
            this.m_Root.Children.Add(lSearchPanel);
            this.m_Root.Children.Add(this.m_DataGrid);
            this.AddVisualChild(this.m_Root);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the control whose rows the view shows.
        /// </summary>
        public DataControlBase DataControl
        {
            get
            {
                return this.m_DataControl;
            }

            internal set
            {
                this.m_DataControl = value;
                if (value != null)
                {
                    this.m_DataGrid.SetBinding(DataGrid.SelectedItemProperty, new Binding { Source = value, Path = new PropertyPath(DataControlBase.SelectedItemProperty), Mode = BindingMode.TwoWay });
                    this.m_DataGrid.SetBinding(DataGrid.CurrentItemProperty, new Binding { Source = value, Path = new PropertyPath(DataControlBase.CurrentItemProperty), Mode = BindingMode.TwoWay });
                }
                else
                {
                    BindingOperations.ClearAllBindings(this.m_DataGrid);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text searched for; rows that do not contain it are hidden.
        /// </summary>
        public string SearchString
        {
            get
            {
                return (string)this.GetValue(SearchStringProperty);
            }

            set
            {
                this.SetValue(SearchStringProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the search panel is shown; hiding it clears the search text.
        /// </summary>
        public bool ShowSearchPanel
        {
            get
            {
                return (bool)this.GetValue(ShowSearchPanelProperty);
            }

            set
            {
                this.SetValue(ShowSearchPanelProperty, value);
            }
        }

        /// <summary>
        /// Gets the grid that owns the view.
        /// </summary>
        public GridControl Grid
        {
            get
            {
                return this.m_DataControl as GridControl;
            }
        }

        /// <summary>
        /// Gets the data grid that shows the rows.
        /// </summary>
        internal DataGrid DataGrid
        {
            get
            {
                return this.m_DataGrid;
            }
        }

        /// <summary>
        /// Gets the number of visual children: the panel of the search box and the data grid.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the handle of the row under the mouse.
        /// </summary>
        /// <param name="pEventArgs">The mouse event.</param>
        /// <returns>The row handle, or <see cref="DataControlBase.InvalidRowHandle"/> when no row is under the mouse.</returns>
        public int GetRowHandleByMouseEventArgs(MouseEventArgs pEventArgs)
        {
            DataGridRow lRow = FindAncestor<DataGridRow>(pEventArgs.OriginalSource as DependencyObject);
            if (lRow == null || this.Grid == null)
            {
                return DataControlBase.InvalidRowHandle;
            }

            return this.Grid.GetRowHandle(lRow.Item);
        }

        /// <summary>
        /// Rebuilds the data grid's columns from the grid's columns.
        /// </summary>
        /// <param name="pGrid">The grid.</param>
        internal void RebuildColumns(GridControl pGrid)
        {
            this.m_DataGrid.Columns.Clear();
            this.m_ColumnByDataGridColumn.Clear();
            this.m_DataGrid.AutoGenerateColumns = pGrid.Columns.Count == 0;
            List<GridColumn> lVisible = pGrid.Columns.Where(x => x.Visible).OrderBy(x => x.VisibleIndex < 0 ? int.MaxValue : x.VisibleIndex).ToList();
            TableView lTableView = this as TableView;
            foreach (GridColumn lColumn in lVisible)
            {
                DataGridColumn lDataGridColumn = CreateDataGridColumn(lColumn);
                BindingOperations.SetBinding(lDataGridColumn, DataGridColumn.HeaderProperty, new Binding { Source = lColumn, Path = new PropertyPath(BaseColumn.HeaderProperty) });
                lDataGridColumn.CanUserReorder = lColumn.ActualAllowMoving;
                if (lTableView != null && lTableView.AutoWidth)
                {
                    // The shown columns share the width of the grid.
                    lDataGridColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                }
                else if (!double.IsNaN(lColumn.Width))
                {
                    lDataGridColumn.Width = new DataGridLength(lColumn.Width);
                }

                this.m_ColumnByDataGridColumn[lDataGridColumn] = lColumn;
                this.m_DataGrid.Columns.Add(lDataGridColumn);
            }

            this.ShowSortOrders(pGrid);
        }

        /// <summary>
        /// Shows the sort orders of the grid's columns in the data grid's headers.
        /// </summary>
        /// <param name="pGrid">The grid.</param>
        internal void ShowSortOrders(GridControl pGrid)
        {
            foreach (KeyValuePair<DataGridColumn, GridColumn> lPair in this.m_ColumnByDataGridColumn)
            {
                ColumnSortOrder lSortOrder = lPair.Value.SortOrder;
                lPair.Key.SortDirection = lSortOrder == ColumnSortOrder.None ? (System.ComponentModel.ListSortDirection?)null : lSortOrder == ColumnSortOrder.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
            }
        }

        /// <summary>
        /// Copies the widths of the data grid's columns into the grid's columns.
        /// </summary>
        internal void ReadColumnWidths()
        {
            foreach (KeyValuePair<DataGridColumn, GridColumn> lPair in this.m_ColumnByDataGridColumn)
            {
                if (lPair.Key.Width.IsAbsolute)
                {
                    lPair.Value.Width = lPair.Key.Width.Value;
                }
            }
        }

        /// <summary>
        /// Gets the columns that are exported: the visible, printable ones in their order.
        /// </summary>
        /// <returns>The columns.</returns>
        internal List<GridColumn> GetExportColumns()
        {
            GridControl lGrid = this.Grid;
            if (lGrid == null)
            {
                return new List<GridColumn>();
            }

            return lGrid.Columns.Where(x => x.Visible && x.AllowPrinting).OrderBy(x => x.VisibleIndex < 0 ? int.MaxValue : x.VisibleIndex).ToList();
        }

        /// <summary>
        /// Gets the exported table: the column headers and the text of the rows in their shown order.
        /// </summary>
        /// <param name="pSelectedRowsOnly">True to take only the selected rows.</param>
        /// <returns>The table.</returns>
        internal ExportTable GetExportTable(bool pSelectedRowsOnly)
        {
            List<GridColumn> lColumns = this.GetExportColumns();
            ExportTable lTable = new ExportTable();
            lTable.Headers.AddRange(lColumns.Select(x => Convert.ToString(x.Header ?? x.FieldName, CultureInfo.CurrentCulture)));
            GridControl lGrid = this.Grid;
            if (lGrid == null || lGrid.CollectionView == null)
            {
                return lTable;
            }

            foreach (object lRow in lGrid.CollectionView)
            {
                if (pSelectedRowsOnly && !this.m_DataGrid.SelectedItems.Contains(lRow))
                {
                    continue;
                }

                lTable.Rows.Add(lColumns.Select(x => FormatValue(GridControl.GetFieldValue(lRow, x.FieldName))).ToList());
            }

            return lTable;
        }

        /// <summary>
        /// Gets the panel of the search box and the data grid as the only visual child.
        /// </summary>
        /// <param name="pIndex">The index (0).</param>
        /// <returns>The panel.</returns>
        protected override Visual GetVisualChild(int pIndex)
        {
            return this.m_Root;
        }

        /// <summary>
        /// Measures the search box and the data grid.
        /// </summary>
        /// <param name="pConstraint">The available size.</param>
        /// <returns>Their size.</returns>
        protected override Size MeasureOverride(Size pConstraint)
        {
            this.m_Root.Measure(pConstraint);
            return this.m_Root.DesiredSize;
        }

        /// <summary>
        /// Arranges the search box and the data grid over the whole view.
        /// </summary>
        /// <param name="pArrangeBounds">The final size.</param>
        /// <returns>The final size.</returns>
        protected override Size ArrangeOverride(Size pArrangeBounds)
        {
            this.m_Root.Arrange(new Rect(pArrangeBounds));
            return pArrangeBounds;
        }

        /// <summary>
        /// Finds the element of a type at or above an element in the visual tree.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="pElement">The element.</param>
        /// <returns>The element found, or null.</returns>
        protected static T FindAncestor<T>(DependencyObject pElement) where T : DependencyObject
        {
            while (pElement != null && !(pElement is T))
            {
                pElement = pElement is Visual || pElement is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(pElement) : LogicalTreeHelper.GetParent(pElement);
            }

            return (T)pElement;
        }

        /// <summary>
        /// Gets the element under a point of the view.
        /// </summary>
        /// <param name="pPoint">The point, relative to the view.</param>
        /// <returns>The element, or null when the point is outside the view.</returns>
        protected DependencyObject HitTestElement(Point pPoint)
        {
            if (pPoint.X < 0 || pPoint.Y < 0 || pPoint.X > this.ActualWidth || pPoint.Y > this.ActualHeight)
            {
                return null;
            }

            return this.InputHitTest(pPoint) as DependencyObject ?? this;
        }

        /// <summary>
        /// Formats a cell value as text.
        /// </summary>
        /// <param name="pValue">The value.</param>
        /// <returns>The text.</returns>
        private static string FormatValue(object pValue)
        {
            if (pValue == null)
            {
                return string.Empty;
            }

            IFormattable lFormattable = pValue as IFormattable;
            return lFormattable != null ? lFormattable.ToString(null, CultureInfo.CurrentCulture) : pValue.ToString();
        }

        /// <summary>
        /// Creates the data grid column of a grid column: a text column, or a template column whose cells get an
        /// <see cref="EditGridCellData"/>.
        /// </summary>
        /// <param name="pColumn">The grid column.</param>
        /// <returns>The data grid column.</returns>
        private static DataGridColumn CreateDataGridColumn(GridColumn pColumn)
        {
            if (pColumn.CellTemplate == null && pColumn.CellTemplateSelector == null)
            {
                return new DataGridTextColumn { Binding = new Binding(pColumn.FieldName) { Mode = BindingMode.OneWay } };
            }

            FrameworkElementFactory lPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            lPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding { Converter = new CellDataConverter(pColumn) });
            lPresenter.SetValue(ContentPresenter.ContentTemplateProperty, pColumn.CellTemplate);
            lPresenter.SetValue(ContentPresenter.ContentTemplateSelectorProperty, pColumn.CellTemplateSelector);
            return new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = lPresenter } };
        }

        /// <summary>
        /// Hides the rows that do not contain the search text.
        /// </summary>
        private void OnSearchStringChanged()
        {
            GridControl lGrid = this.Grid;
            if (lGrid == null || lGrid.CollectionView == null)
            {
                return;
            }

            string lSearch = this.SearchString;
            List<GridColumn> lColumns = lGrid.Columns.Where(x => x.Visible).ToList();
            lGrid.CollectionView.Filter = string.IsNullOrEmpty(lSearch) ? (Predicate<object>)null : pRow => lColumns.Any(x => FormatValue(GridControl.GetFieldValue(pRow, x.FieldName)).IndexOf(lSearch, StringComparison.CurrentCultureIgnoreCase) >= 0);
            lGrid.RaiseFilterChanged();
        }

        /// <summary>
        /// Clears the search text when the search panel is hidden, so that no hidden search keeps rows out.
        /// </summary>
        private void OnShowSearchPanelChanged()
        {
            if (!this.ShowSearchPanel)
            {
                this.SearchString = null;
            }
        }

        /// <summary>
        /// Sorts through the grid when a header is clicked.
        /// </summary>
        /// <param name="pSender">The data grid.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private void OnDataGridSorting(object pSender, DataGridSortingEventArgs pEventArgs)
        {
            pEventArgs.Handled = true;
            GridColumn lColumn;
            if (this.Grid != null && this.m_ColumnByDataGridColumn.TryGetValue(pEventArgs.Column, out lColumn))
            {
                this.Grid.SortByHeaderClick(lColumn);
            }
        }

        /// <summary>
        /// Copies the new column order into the grid's columns.
        /// </summary>
        /// <param name="pSender">The data grid.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private void OnDataGridColumnReordered(object pSender, DataGridColumnEventArgs pEventArgs)
        {
            if (this.Grid != null)
            {
                this.Grid.SetVisibleIndexes(this.m_ColumnByDataGridColumn.ToDictionary(x => x.Value, x => x.Key.DisplayIndex));
            }
        }

        /// <summary>
        /// Passes selection changes to the grid and its bound list of selected items.
        /// </summary>
        /// <param name="pSender">The data grid.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private void OnDataGridSelectionChanged(object pSender, SelectionChangedEventArgs pEventArgs)
        {
            if (pEventArgs.OriginalSource == this.m_DataGrid && this.Grid != null)
            {
                this.Grid.CopySelectedItems();
                this.Grid.OnDataGridSelectionChanged(pEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Turns a row into the <see cref="EditGridCellData"/> of a column.
        /// </summary>
        private sealed class CellDataConverter : IValueConverter
        {
            private readonly GridColumn m_Column;

            /// <summary>
            /// Creates the converter for a column.
            /// </summary>
            /// <param name="pColumn">The column.</param>
            public CellDataConverter(GridColumn pColumn)
            {
                this.m_Column = pColumn;
            }

            /// <summary>
            /// Creates the cell data of the row.
            /// </summary>
            /// <param name="pValue">The row.</param>
            /// <param name="pTargetType">Not used.</param>
            /// <param name="pParameter">Not used.</param>
            /// <param name="pCulture">Not used.</param>
            /// <returns>The cell data.</returns>
            public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
            {
                return new EditGridCellData(this.m_Column, pValue, GridControl.GetFieldValue(pValue, this.m_Column.FieldName));
            }

            /// <summary>
            /// Not supported.
            /// </summary>
            /// <param name="pValue">The value.</param>
            /// <param name="pTargetType">Not used.</param>
            /// <param name="pParameter">Not used.</param>
            /// <param name="pCulture">Not used.</param>
            /// <returns>Nothing.</returns>
            public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
            {
                return Binding.DoNothing;
            }
        }
    }

    /// <summary>
    /// Base class of table and card views.
    /// </summary>
    public abstract class GridViewBase : DataViewBase
    {
    }

    /// <summary>
    /// What is under a point of a table view.
    /// </summary>
    public enum TableViewHitTest
    {
        /// <summary>Nothing of the view.</summary>
        None,

        /// <summary>The empty area of the view.</summary>
        DataArea,

        /// <summary>A data row.</summary>
        Row,

        /// <summary>A column header.</summary>
        ColumnHeader
    }

    /// <summary>
    /// The result of a hit test of a table view.
    /// </summary>
    public class TableViewHitInfo
    {
        /// <summary>
        /// Creates the result.
        /// </summary>
        /// <param name="pHitTest">What is under the point.</param>
        /// <param name="pRowHandle">The row handle under the point.</param>
        internal TableViewHitInfo(TableViewHitTest pHitTest, int pRowHandle)
        {
            this.HitTest = pHitTest;
            this.RowHandle = pRowHandle;
        }

        /// <summary>
        /// Gets what is under the point.
        /// </summary>
        public TableViewHitTest HitTest { get; private set; }

        /// <summary>
        /// Gets the row handle under the point.
        /// </summary>
        public int RowHandle { get; private set; }
    }

    /// <summary>
    /// A view that shows the rows as a table; it can be printed and exported.
    /// </summary>
    public class TableView : GridViewBase, IPrintableControl
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="PrintSelectedRowsOnly"/> property.
        /// </summary>
        public static readonly DependencyProperty PrintSelectedRowsOnlyProperty = DependencyProperty.Register("PrintSelectedRowsOnly", typeof(bool), typeof(TableView));

        /// <summary>
        /// Identifies the <see cref="PrintAutoWidth"/> property.
        /// </summary>
        public static readonly DependencyProperty PrintAutoWidthProperty = DependencyProperty.Register("PrintAutoWidth", typeof(bool), typeof(TableView), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Identifies the <see cref="AutoWidth"/> property.
        /// </summary>
        public static readonly DependencyProperty AutoWidthProperty = DependencyProperty.Register("AutoWidth", typeof(bool), typeof(TableView), new FrameworkPropertyMetadata(false, (d, e) => ((TableView)d).OnAutoWidthChanged()));

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the view with the theme's default print cell style in its resources.
        /// </summary>
        public TableView()
        {
            this.Resources[new DevExpress.Xpf.Grid.Themes.TableViewThemeKeyExtension { ResourceKey = DevExpress.Xpf.Grid.Themes.TableViewThemeKeys.DefaultPrintCellStyle }] = new Style(typeof(DevExpress.Xpf.Editors.TextEdit));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether only the selected rows are printed and exported.
        /// </summary>
        public bool PrintSelectedRowsOnly
        {
            get
            {
                return (bool)this.GetValue(PrintSelectedRowsOnlyProperty);
            }

            set
            {
                this.SetValue(PrintSelectedRowsOnlyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the printed columns are stretched over the page width.
        /// </summary>
        public bool PrintAutoWidth
        {
            get
            {
                return (bool)this.GetValue(PrintAutoWidthProperty);
            }

            set
            {
                this.SetValue(PrintAutoWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the shown columns share the width of the grid.
        /// </summary>
        public bool AutoWidth
        {
            get
            {
                return (bool)this.GetValue(AutoWidthProperty);
            }

            set
            {
                this.SetValue(AutoWidthProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets what is under a point of the view.
        /// </summary>
        /// <param name="pHitTestPoint">The point, relative to the view.</param>
        /// <returns>The result.</returns>
        public TableViewHitInfo CalcHitInfo(Point pHitTestPoint)
        {
            DependencyObject lElement = this.HitTestElement(pHitTestPoint);
            if (lElement == null)
            {
                return new TableViewHitInfo(TableViewHitTest.None, DataControlBase.InvalidRowHandle);
            }

            if (FindAncestor<DataGridColumnHeader>(lElement) != null)
            {
                return new TableViewHitInfo(TableViewHitTest.ColumnHeader, DataControlBase.InvalidRowHandle);
            }

            DataGridRow lRow = FindAncestor<DataGridRow>(lElement);
            if (lRow != null && this.Grid != null)
            {
                return new TableViewHitInfo(TableViewHitTest.Row, this.Grid.GetRowHandle(lRow.Item));
            }

            return new TableViewHitInfo(TableViewHitTest.DataArea, DataControlBase.InvalidRowHandle);
        }

        /// <summary>
        /// Rebuilds the columns: sharing the grid's width, or with their own widths.
        /// </summary>
        private void OnAutoWidthChanged()
        {
            if (this.Grid != null)
            {
                this.RebuildColumns(this.Grid);
            }
        }

        /// <summary>
        /// Sizes each column to its content.
        /// </summary>
        public void BestFitColumns()
        {
            foreach (DataGridColumn lColumn in this.DataGrid.Columns)
            {
                lColumn.Width = DataGridLength.Auto;
            }
        }

        /// <summary>
        /// Exports the rows as tab-separated text to a stream.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        /// <param name="pOptions">The separator and encoding.</param>
        public void ExportToText(Stream pStream, TextExportOptions pOptions)
        {
            TableExporter.WriteText(this.GetExportTable(this.PrintSelectedRowsOnly), pStream, pOptions);
        }

        /// <summary>
        /// Exports the rows as text to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        /// <param name="pOptions">The separator and encoding.</param>
        public void ExportToText(string pFilePath, TextExportOptions pOptions)
        {
            using (FileStream lStream = File.Create(pFilePath))
            {
                this.ExportToText(lStream, pOptions);
            }
        }

        /// <summary>
        /// Exports the rows as tab-separated text to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToText(string pFilePath)
        {
            this.ExportToText(pFilePath, new TextExportOptions());
        }

        /// <summary>
        /// Exports the rows as comma-separated values to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToCsv(string pFilePath)
        {
            this.ExportToText(pFilePath, new TextExportOptions(","));
        }

        /// <summary>
        /// Exports the rows as an HTML table to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToHtml(string pFilePath)
        {
            File.WriteAllText(pFilePath, TableExporter.ToHtml(this.GetExportTable(this.PrintSelectedRowsOnly)), System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Exports the rows as an HTML table in a web archive (MHT) file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToMht(string pFilePath)
        {
            TableExporter.WriteMht(pFilePath, TableExporter.ToHtml(this.GetExportTable(this.PrintSelectedRowsOnly)), null);
        }

        /// <summary>
        /// Exports the rows as an RTF table to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToRtf(string pFilePath)
        {
            File.WriteAllText(pFilePath, TableExporter.ToRtf(this.GetExportTable(this.PrintSelectedRowsOnly), null), System.Text.Encoding.ASCII);
        }

        /// <summary>
        /// Exports the rows as a PDF table to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToPdf(string pFilePath)
        {
            this.ExportToPdf(pFilePath, new PdfExportOptions());
        }

        /// <summary>
        /// Exports the rows as a PDF table to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        /// <param name="pOptions">The PDF options.</param>
        public void ExportToPdf(string pFilePath, PdfExportOptions pOptions)
        {
            using (FileStream lStream = File.Create(pFilePath))
            {
                PdfWriter.WriteTable(this.GetExportTable(this.PrintSelectedRowsOnly), lStream);
            }
        }

        /// <summary>
        /// Exports the rows as an Excel XML spreadsheet (.xls) to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToXls(string pFilePath)
        {
            File.WriteAllText(pFilePath, TableExporter.ToSpreadsheetXml(this.GetExportTable(this.PrintSelectedRowsOnly)), System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Exports the rows as an Office Open XML workbook (.xlsx) to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToXlsx(string pFilePath)
        {
            TableExporter.WriteXlsx(this.GetExportTable(this.PrintSelectedRowsOnly), pFilePath);
        }

        /// <summary>
        /// Exports the rows as an XPS document to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToXps(string pFilePath)
        {
            TableExporter.WriteXps(this.GetExportTable(this.PrintSelectedRowsOnly), pFilePath);
        }

        /// <summary>
        /// Exports a picture of the view to an image file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        /// <param name="pOptions">The image format.</param>
        public void ExportToImage(string pFilePath, ImageExportOptions pOptions)
        {
            using (FileStream lStream = File.Create(pFilePath))
            {
                ImageExporter.Write(this, lStream, pOptions.Format);
            }
        }

        #endregion
    }

    /// <summary>
    /// What is under a point of a card view.
    /// </summary>
    public enum CardViewHitTest
    {
        /// <summary>Nothing of the view.</summary>
        None,

        /// <summary>The empty area of the view.</summary>
        DataArea,

        /// <summary>A field of a card.</summary>
        CardRow,

        /// <summary>A column (field) header.</summary>
        Column
    }

    /// <summary>
    /// The result of a hit test of a card view.
    /// </summary>
    public class CardViewHitInfo
    {
        /// <summary>
        /// Creates the result.
        /// </summary>
        /// <param name="pHitTest">What is under the point.</param>
        internal CardViewHitInfo(CardViewHitTest pHitTest)
        {
            this.HitTest = pHitTest;
        }

        /// <summary>
        /// Gets what is under the point.
        /// </summary>
        public CardViewHitTest HitTest { get; private set; }
    }

    /// <summary>
    /// A view that shows each row as a card; the stand-in shows the rows in a table.
    /// </summary>
    public class CardView : GridViewBase
    {
        #region Fields

        private readonly ObservableCollection<IBarItem> m_RowCellMenuCustomizations = new ObservableCollection<IBarItem>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the items added to the context menu of the cards.
        /// </summary>
        public ObservableCollection<IBarItem> RowCellMenuCustomizations
        {
            get
            {
                return this.m_RowCellMenuCustomizations;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets what is under a point of the view.
        /// </summary>
        /// <param name="pHitTestPoint">The point, relative to the view.</param>
        /// <returns>The result.</returns>
        public CardViewHitInfo CalcHitInfo(Point pHitTestPoint)
        {
            DependencyObject lElement = this.HitTestElement(pHitTestPoint);
            if (lElement == null)
            {
                return new CardViewHitInfo(CardViewHitTest.None);
            }

            if (FindAncestor<DataGridColumnHeader>(lElement) != null)
            {
                return new CardViewHitInfo(CardViewHitTest.Column);
            }

            return new CardViewHitInfo(FindAncestor<DataGridRow>(lElement) != null ? CardViewHitTest.CardRow : CardViewHitTest.DataArea);
        }

        #endregion
    }

    /// <summary>
    /// A node of a tree list view: a row and its parent row.
    /// </summary>
    public class TreeListNode
    {
        /// <summary>
        /// Creates a node.
        /// </summary>
        /// <param name="pContent">The row object.</param>
        /// <param name="pParentNode">The parent node, or null.</param>
        internal TreeListNode(object pContent, TreeListNode pParentNode)
        {
            this.Content = pContent;
            this.ParentNode = pParentNode;
        }

        /// <summary>
        /// Gets the row object.
        /// </summary>
        public object Content { get; private set; }

        /// <summary>
        /// Gets the parent node, or null for a root node.
        /// </summary>
        public TreeListNode ParentNode { get; private set; }

        /// <summary>
        /// Gets or sets whether the children of the node are shown.
        /// </summary>
        public bool IsExpanded { get; set; }
    }

    /// <summary>
    /// A view that shows the rows as a tree; the stand-in's rows are all root nodes shown in a table.
    /// </summary>
    public class TreeListView : DataViewBase
    {
        #region Fields

        private readonly Dictionary<object, TreeListNode> m_Nodes = new Dictionary<object, TreeListNode>();

        #endregion

        #region Methods

        /// <summary>
        /// Gets the node of a row object.
        /// </summary>
        /// <param name="pContent">The row object.</param>
        /// <returns>The node, or null when the object is no row of the view.</returns>
        public TreeListNode GetNodeByContent(object pContent)
        {
            GridControl lGrid = this.Grid;
            if (pContent == null || lGrid == null || lGrid.GetRowHandle(pContent) == DataControlBase.InvalidRowHandle)
            {
                return null;
            }

            TreeListNode lNode;
            if (!this.m_Nodes.TryGetValue(pContent, out lNode))
            {
                lNode = new TreeListNode(pContent, null);
                this.m_Nodes.Add(pContent, lNode);
            }

            return lNode;
        }

        /// <summary>
        /// Expands all nodes.
        /// </summary>
        public void ExpandAllNodes()
        {
            foreach (TreeListNode lNode in this.m_Nodes.Values)
            {
                lNode.IsExpanded = true;
            }
        }

        /// <summary>
        /// Collapses all nodes.
        /// </summary>
        public void CollapseAllNodes()
        {
            foreach (TreeListNode lNode in this.m_Nodes.Values)
            {
                lNode.IsExpanded = false;
            }
        }

        /// <summary>
        /// Gets what an element of the view belongs to.
        /// </summary>
        /// <param name="pElement">The element, e.g. the original source of a mouse event.</param>
        /// <returns>The result.</returns>
        public DevExpress.Xpf.Grid.TreeList.TreeListViewHitInfo CalcHitInfo(DependencyObject pElement)
        {
            if (pElement == null || FindAncestor<TreeListView>(pElement) != this)
            {
                return new DevExpress.Xpf.Grid.TreeList.TreeListViewHitInfo(DevExpress.Xpf.Grid.TreeList.TreeListViewHitTest.None);
            }

            if (FindAncestor<DataGridColumnHeader>(pElement) != null)
            {
                return new DevExpress.Xpf.Grid.TreeList.TreeListViewHitInfo(DevExpress.Xpf.Grid.TreeList.TreeListViewHitTest.ColumnHeader);
            }

            return new DevExpress.Xpf.Grid.TreeList.TreeListViewHitInfo(FindAncestor<DataGridRow>(pElement) != null ? DevExpress.Xpf.Grid.TreeList.TreeListViewHitTest.Row : DevExpress.Xpf.Grid.TreeList.TreeListViewHitTest.TreeArea);
        }

        #endregion
    }

    /// <summary>
    /// Base class of visitors of the elements of a card view found by a hit test.
    /// </summary>
    public abstract class CardViewHitTestVisitorBase
    {
        #region Properties

        /// <summary>
        /// Gets the element being visited.
        /// </summary>
        protected DependencyObject HitElement { get; private set; }

        /// <summary>
        /// Gets whether the visitor asked to stop.
        /// </summary>
        protected bool IsHitTestingStopped { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Visits the empty area of the view.
        /// </summary>
        public virtual void VisitDataArea()
        {
        }

        /// <summary>
        /// Visits a card.
        /// </summary>
        /// <param name="pRowHandle">The row handle of the card.</param>
        public virtual void VisitCard(int pRowHandle)
        {
        }

        /// <summary>
        /// Visits a card header.
        /// </summary>
        /// <param name="pRowHandle">The row handle of the card.</param>
        public virtual void VisitCardHeader(int pRowHandle)
        {
        }

        /// <summary>
        /// Visits a card header button.
        /// </summary>
        /// <param name="pRowHandle">The row handle of the card.</param>
        public virtual void VisitCardHeaderButton(int pRowHandle)
        {
        }

        /// <summary>
        /// Visits a group row.
        /// </summary>
        /// <param name="pRowHandle">The group row handle.</param>
        public virtual void VisitGroupRow(int pRowHandle)
        {
        }

        /// <summary>
        /// Stops the hit test.
        /// </summary>
        protected void StopHitTesting()
        {
            this.IsHitTestingStopped = true;
        }

        #endregion
    }

    /// <summary>
    /// Base class of the drag-and-drop managers of grid views.
    /// </summary>
    public class DragDropManagerBase
    {
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// What an element of a tree list view belongs to.
    /// </summary>
    public enum TreeListViewHitTest
    {
        /// <summary>Nothing of the view.</summary>
        None,

        /// <summary>The area of the tree outside rows and headers.</summary>
        TreeArea,

        /// <summary>A row.</summary>
        Row,

        /// <summary>A column header.</summary>
        ColumnHeader
    }

    /// <summary>
    /// The result of a hit test of a tree list view.
    /// </summary>
    public class TreeListViewHitInfo
    {
        /// <summary>
        /// Creates the result.
        /// </summary>
        /// <param name="pHitTest">What the element belongs to.</param>
        internal TreeListViewHitInfo(TreeListViewHitTest pHitTest)
        {
            this.HitTest = pHitTest;
        }

        /// <summary>
        /// Gets what the element belongs to.
        /// </summary>
        public TreeListViewHitTest HitTest { get; private set; }
    }
}

namespace DevExpress.Xpf.Grid.Themes
{
    using System.Reflection;
    using System.Windows;

    /// <summary>
    /// Names of table view theme resources.
    /// </summary>
    public enum TableViewThemeKeys
    {
        /// <summary>The default style of printed cells.</summary>
        DefaultPrintCellStyle
    }

    /// <summary>
    /// The resource key of a table view theme resource.
    /// </summary>
    public class TableViewThemeKeyExtension : ResourceKey
    {
        /// <summary>
        /// Gets or sets the name of the resource.
        /// </summary>
        public TableViewThemeKeys ResourceKey { get; set; }

        /// <summary>
        /// Gets the assembly of the resource.
        /// </summary>
        public override Assembly Assembly
        {
            get
            {
                return typeof(TableViewThemeKeyExtension).Assembly;
            }
        }

        /// <summary>
        /// Keys with the same name are equal.
        /// </summary>
        /// <param name="pObject">The other key.</param>
        /// <returns>True when equal.</returns>
        public override bool Equals(object pObject)
        {
            TableViewThemeKeyExtension lOther = pObject as TableViewThemeKeyExtension;
            return lOther != null && lOther.ResourceKey == this.ResourceKey;
        }

        /// <summary>
        /// Gets the hash code of the name.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return this.ResourceKey.GetHashCode();
        }

        /// <summary>
        /// Returns the key itself.
        /// </summary>
        /// <param name="pServiceProvider">Not used.</param>
        /// <returns>The key.</returns>
        public override object ProvideValue(System.IServiceProvider pServiceProvider)
        {
            return this;
        }
    }
}
