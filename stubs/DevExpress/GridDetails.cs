// Stand-in for DevExpress.Xpf.Grid master-detail rows: GridControl.DetailDescriptor and ContentDetailDescriptor, shown as the row details of the view's data grid.
namespace DevExpress.Xpf.Grid
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Describes the details of a master row as a template over the row object.
    /// </summary>
    public class ContentDetailDescriptor
    {
        /// <summary>
        /// Gets or sets the template of a row's details; its data context is the row object.
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }
    }

    /// <summary>
    /// The details part of the grid: expanded master rows show the detail descriptor's template.
    /// </summary>
    public partial class GridControl
    {
        /// <summary>
        /// Identifies the <see cref="DetailDescriptor"/> property.
        /// </summary>
        public static readonly DependencyProperty DetailDescriptorProperty = DependencyProperty.Register("DetailDescriptor", typeof(ContentDetailDescriptor), typeof(GridControl), new FrameworkPropertyMetadata(null, (d, e) => ((GridControl)d).ShowDetailDescriptor(((GridControl)d).View)));

        /// <summary>
        /// Gets or sets what the details of an expanded master row show.
        /// </summary>
        public ContentDetailDescriptor DetailDescriptor
        {
            get
            {
                return (ContentDetailDescriptor)this.GetValue(DetailDescriptorProperty);
            }

            set
            {
                this.SetValue(DetailDescriptorProperty, value);
            }
        }

        /// <summary>
        /// Gives a view's data grid the details template; only the expanded master rows show it.
        /// </summary>
        /// <param name="pView">The view.</param>
        private void ShowDetailDescriptor(DataViewBase pView)
        {
            if (pView == null || this.DetailDescriptor == null)
            {
                return;
            }

            pView.DataGrid.RowDetailsTemplate = this.DetailDescriptor.ContentTemplate;
            pView.DataGrid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
            pView.DataGrid.LoadingRow -= this.OnDetailRowLoading;
            pView.DataGrid.LoadingRow += this.OnDetailRowLoading;
        }

        /// <summary>
        /// Shows the details of a row made (again) by the data grid when its master row is expanded.
        /// </summary>
        /// <param name="pSender">The data grid.</param>
        /// <param name="pEventArgs">The row.</param>
        private void OnDetailRowLoading(object pSender, DataGridRowEventArgs pEventArgs)
        {
            pEventArgs.Row.DetailsVisibility = this.IsMasterRowExpanded(this.GetRowHandle(pEventArgs.Row.Item)) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
