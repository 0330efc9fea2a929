// Stand-in for DevExpress.Xpf.Charts and DevExpress.Charts.Native: a chart control that holds its data, diagram, series and pane zoom state (it draws nothing), exports and prints a picture of itself.
namespace DevExpress.Xpf.Charts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using DevExpress.Charts.Native;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting;

    /// <summary>
    /// How a chart is sized on the printed page.
    /// </summary>
    public enum PrintSizeMode
    {
        /// <summary>Zoomed to the page, keeping its proportions.</summary>
        ProportionalZoom
    }

    /// <summary>
    /// Options of printing a chart.
    /// </summary>
    public class ChartPrintOptions
    {
        /// <summary>
        /// Gets or sets how the chart is sized on the page.
        /// </summary>
        public PrintSizeMode SizeMode { get; set; }
    }

    /// <summary>
    /// Handler of <see cref="XYDiagram2D.Zoom"/>.
    /// </summary>
    /// <param name="pSender">The diagram.</param>
    /// <param name="pEventArgs">The event arguments.</param>
    public delegate void XYDiagram2DZoomEventHandler(object pSender, XYDiagram2DZoomEventArgs pEventArgs);

    /// <summary>
    /// Arguments of <see cref="XYDiagram2D.Zoom"/>.
    /// </summary>
    public class XYDiagram2DZoomEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="pPane">The zoomed pane.</param>
        public XYDiagram2DZoomEventArgs(Pane pPane)
        {
            this.Pane = pPane;
        }

        /// <summary>
        /// Gets the zoomed pane.
        /// </summary>
        public Pane Pane { get; private set; }
    }

    /// <summary>
    /// A chart: data source, diagram and series. The stand-in draws nothing.
    /// </summary>
    [ContentProperty("Diagram")]
    public class ChartControl : Control, IPrintableControl
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="DataSource"/> property.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(object), typeof(ChartControl), new FrameworkPropertyMetadata(null, (d, e) => ((ChartControl)d).RaiseBoundDataChanged()));

        /// <summary>
        /// Identifies the <see cref="Diagram"/> property.
        /// </summary>
        public static readonly DependencyProperty DiagramProperty = DependencyProperty.Register("Diagram", typeof(Diagram), typeof(ChartControl), new FrameworkPropertyMetadata(null, OnDiagramChanged));

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a chart with an XY diagram.
        /// </summary>
        public ChartControl()
        {
            this.Diagram = new XYDiagram2D();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after the data source changed.
        /// </summary>
        public event RoutedEventHandler BoundDataChanged;

        /// <summary>
        /// Raised before a series point is drawn; the stand-in draws nothing, so it never raises it.
        /// </summary>
        public event EventHandler<CustomDrawSeriesPointEventArgs> CustomDrawSeriesPoint;

        /// <summary>
        /// Raised before the crosshair is drawn; the stand-in draws nothing, so it never raises it.
        /// </summary>
        public event EventHandler<CustomDrawCrosshairEventArgs> CustomDrawCrosshair;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the data shown by the chart.
        /// </summary>
        public object DataSource
        {
            get
            {
                return this.GetValue(DataSourceProperty);
            }

            set
            {
                this.SetValue(DataSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the diagram.
        /// </summary>
        public Diagram Diagram
        {
            get
            {
                return (Diagram)this.GetValue(DiagramProperty);
            }

            set
            {
                this.SetValue(DiagramProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the print options.
        /// </summary>
        public ChartPrintOptions PrintOptions { get; set; }

        /// <summary>
        /// Gets the logical children: the diagram.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                return (this.Diagram != null ? new object[] { this.Diagram } : new object[0]).GetEnumerator();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Exports a picture of the chart as PNG.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToImage(string pFilePath)
        {
            this.ExportToImage(pFilePath, new ImageExportOptions(System.Drawing.Imaging.ImageFormat.Png));
        }

        /// <summary>
        /// Exports a picture of the chart to a file.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        /// <param name="pOptions">The image format.</param>
        public void ExportToImage(string pFilePath, ImageExportOptions pOptions)
        {
            using (FileStream lStream = File.Create(pFilePath))
            {
                this.ExportToImage(lStream, pOptions);
            }
        }

        /// <summary>
        /// Exports a picture of the chart to a stream; the stream is left at its end.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        /// <param name="pOptions">The image format.</param>
        public void ExportToImage(Stream pStream, ImageExportOptions pOptions)
        {
            ImageExporter.Write(this, pStream, pOptions.Format);
        }

        /// <summary>
        /// Exports a picture of the chart as an HTML page.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToHtml(string pFilePath)
        {
            string lHtml = "<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"></head><body><img src=\"data:image/png;base64," + Convert.ToBase64String(ImageExporter.ToPng(this)) + "\"/></body></html>";
            File.WriteAllText(pFilePath, lHtml);
        }

        /// <summary>
        /// Exports a picture of the chart as a web archive (MHT).
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToMht(string pFilePath)
        {
            TableExporter.WriteMht(pFilePath, "<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"></head><body><img src=\"image.png\"/></body></html>", ImageExporter.ToPng(this));
        }

        /// <summary>
        /// Exports a picture of the chart as a PDF page.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToPdf(string pFilePath)
        {
            int lWidth;
            int lHeight;
            byte[] lJpeg = ImageExporter.ToJpeg(this, out lWidth, out lHeight);
            using (FileStream lStream = File.Create(pFilePath))
            {
                PdfWriter.WriteImage(lJpeg, lWidth, lHeight, lStream);
            }
        }

        /// <summary>
        /// Exports a picture of the chart as an RTF document.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToRtf(string pFilePath)
        {
            File.WriteAllText(pFilePath, TableExporter.ToRtf(null, ImageExporter.ToPng(this)), System.Text.Encoding.ASCII);
        }

        /// <summary>
        /// Exports the chart's data as an Excel XML spreadsheet (.xls).
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToXls(string pFilePath)
        {
            File.WriteAllText(pFilePath, TableExporter.ToSpreadsheetXml(ExportTable.FromObjects(this.DataSource as IEnumerable)), System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Exports the chart's data as an Office Open XML workbook (.xlsx).
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToXlsx(string pFilePath)
        {
            TableExporter.WriteXlsx(ExportTable.FromObjects(this.DataSource as IEnumerable), pFilePath);
        }

        /// <summary>
        /// Exports a picture of the chart as an XPS document.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ExportToXps(string pFilePath)
        {
            TableExporter.WriteXps(this, pFilePath);
        }

        /// <summary>
        /// Raises <see cref="BoundDataChanged"/>.
        /// </summary>
        private void RaiseBoundDataChanged()
        {
            RoutedEventHandler lHandler = this.BoundDataChanged;
            if (lHandler != null)
            {
                lHandler(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Makes the diagram a child of the chart.
        /// </summary>
        /// <param name="pDependencyObject">The chart.</param>
        /// <param name="pEventArgs">The old and new diagram.</param>
        private static void OnDiagramChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            ChartControl lChart = (ChartControl)pDependencyObject;
            Diagram lOld = pEventArgs.OldValue as Diagram;
            if (lOld != null)
            {
                lChart.RemoveLogicalChild(lOld);
                lOld.Chart = null;
            }

            Diagram lNew = pEventArgs.NewValue as Diagram;
            if (lNew != null)
            {
                if (lNew.Parent == null)
                {
                    lChart.AddLogicalChild(lNew);
                }

                lNew.Chart = lChart;
            }
        }

        #endregion
    }

    /// <summary>
    /// Base class of chart diagrams: holds the series.
    /// </summary>
    [ContentProperty("Series")]
    public abstract class Diagram : FrameworkContentElement
    {
        #region Fields

        private readonly SeriesCollection m_Series = new SeriesCollection();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the series.
        /// </summary>
        public SeriesCollection Series
        {
            get
            {
                return this.m_Series;
            }
        }

        /// <summary>
        /// Gets the chart of the diagram.
        /// </summary>
        internal ChartControl Chart { get; set; }

        #endregion
    }

    /// <summary>
    /// A two-dimensional XY diagram with a default pane and more panes.
    /// </summary>
    public class XYDiagram2D : Diagram
    {
        #region Fields

        private readonly PaneCollection m_Panes = new PaneCollection();
        private readonly Pane m_DefaultPane;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a diagram with its default pane.
        /// </summary>
        public XYDiagram2D()
        {
            this.m_DefaultPane = new Pane { Diagram = this };
            this.m_Panes.CollectionChanged += (pSender, pEventArgs) =>
            {
                if (pEventArgs.NewItems != null)
                {
                    foreach (Pane lPane in pEventArgs.NewItems)
                    {
                        lPane.Diagram = this;
                    }
                }
            };
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after a pane was zoomed.
        /// </summary>
        public event XYDiagram2DZoomEventHandler Zoom;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the default pane.
        /// </summary>
        public Pane DefaultPane
        {
            get
            {
                return this.m_DefaultPane;
            }
        }

        /// <summary>
        /// Gets the additional panes.
        /// </summary>
        public PaneCollection Panes
        {
            get
            {
                return this.m_Panes;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises <see cref="Zoom"/>.
        /// </summary>
        /// <param name="pPane">The zoomed pane.</param>
        internal void RaiseZoom(Pane pPane)
        {
            XYDiagram2DZoomEventHandler lHandler = this.Zoom;
            if (lHandler != null)
            {
                lHandler(this, new XYDiagram2DZoomEventArgs(pPane));
            }
        }

        #endregion
    }

    /// <summary>
    /// A pane of an XY diagram: its axes can be zoomed in a number of steps and back.
    /// </summary>
    public class Pane : FrameworkContentElement
    {
        #region Fields

        private readonly PaneAxesContainer m_PaneAxesContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a pane.
        /// </summary>
        public Pane()
        {
            this.m_PaneAxesContainer = new PaneAxesContainer(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the diagram of the pane.
        /// </summary>
        internal XYDiagram2D Diagram { get; set; }

        /// <summary>
        /// Gets the axes of the pane.
        /// </summary>
        private PaneAxesContainer PaneAxesContainer
        {
            get
            {
                return this.m_PaneAxesContainer;
            }
        }

        /// <summary>
        /// Gets the area of the pane within the chart.
        /// </summary>
        private Rect Viewport
        {
            get
            {
                ChartControl lChart = this.Diagram != null ? this.Diagram.Chart : null;
                return lChart != null ? new Rect(0, 0, lChart.ActualWidth, lChart.ActualHeight) : Rect.Empty;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets whether the pane can be zoomed in further.
        /// </summary>
        /// <returns>True when it can.</returns>
        public bool CanZoomIn()
        {
            return this.m_PaneAxesContainer.ZoomLevel < PaneAxesContainer.MaxZoomLevel;
        }

        /// <summary>
        /// Gets whether the pane is zoomed in.
        /// </summary>
        /// <returns>True when it is.</returns>
        public bool CanZoomOut()
        {
            return this.m_PaneAxesContainer.ZoomLevel > 0;
        }

        #endregion
    }

    /// <summary>
    /// The axes of a pane and their zoom.
    /// </summary>
    public class PaneAxesContainer
    {
        #region Constants

        /// <summary>
        /// The number of zoom-in steps.
        /// </summary>
        internal const int MaxZoomLevel = 10;

        #endregion

        #region Fields

        private readonly Pane m_Pane;
        private readonly IAxisData m_PrimaryAxisX = new AxisData();
        private readonly IAxisData m_PrimaryAxisY = new AxisData();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the axes of a pane.
        /// </summary>
        /// <param name="pPane">The pane.</param>
        internal PaneAxesContainer(Pane pPane)
        {
            this.m_Pane = pPane;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the primary X axis.
        /// </summary>
        public IAxisData PrimaryAxisX
        {
            get
            {
                return this.m_PrimaryAxisX;
            }
        }

        /// <summary>
        /// Gets the primary Y axis.
        /// </summary>
        public IAxisData PrimaryAxisY
        {
            get
            {
                return this.m_PrimaryAxisY;
            }
        }

        /// <summary>
        /// Gets the number of zoom-in steps applied.
        /// </summary>
        internal int ZoomLevel { get; private set; }

        /// <summary>
        /// Gets the centre of the last zoom.
        /// </summary>
        internal GPoint2D ZoomCenter { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Zooms the axes in or out by one step about a centre point.
        /// </summary>
        /// <param name="pCenter">The centre point.</param>
        /// <param name="pZoomingRatio">The zooming ratio.</param>
        /// <param name="pKind">In or out.</param>
        /// <param name="pNavigationType">The navigation that caused the zoom.</param>
        public void Zoom(GPoint2D pCenter, double pZoomingRatio, ZoomingKind pKind, NavigationType pNavigationType)
        {
            int lLevel = pKind == ZoomingKind.ZoomIn ? Math.Min(MaxZoomLevel, this.ZoomLevel + 1) : Math.Max(0, this.ZoomLevel - 1);
            this.ZoomCenter = pCenter;
            this.SetZoomLevel(lLevel);
        }

        /// <summary>
        /// Resets the zoom of the axes.
        /// </summary>
        public void ResetZoom()
        {
            this.SetZoomLevel(0);
        }

        /// <summary>
        /// Sets the zoom level and raises the diagram's zoom event when it changed.
        /// </summary>
        /// <param name="pLevel">The new level.</param>
        private void SetZoomLevel(int pLevel)
        {
            if (pLevel == this.ZoomLevel)
            {
                return;
            }

            this.ZoomLevel = pLevel;
            if (this.m_Pane.Diagram != null)
            {
                this.m_Pane.Diagram.RaiseZoom(this.m_Pane);
            }
        }

        #endregion

        /// <summary>
        /// An axis of a pane.
        /// </summary>
        private sealed class AxisData : IAxisData
        {
        }
    }

    /// <summary>
    /// The panes of a diagram.
    /// </summary>
    public class PaneCollection : ObservableCollection<Pane>
    {
    }

    /// <summary>
    /// The series of a diagram.
    /// </summary>
    public class SeriesCollection : ObservableCollection<Series>
    {
    }

    /// <summary>
    /// A series of a chart.
    /// </summary>
    public class Series : FrameworkContentElement
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="DisplayName"/> property.
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(Series));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name shown for the series.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (string)this.GetValue(DisplayNameProperty);
            }

            set
            {
                this.SetValue(DisplayNameProperty, value);
            }
        }

        #endregion
    }

    /// <summary>
    /// A point of a series.
    /// </summary>
    public class SeriesPoint
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        /// Gets the argument as a date.
        /// </summary>
        public DateTime DateTimeArgument { get; private set; }

        /// <summary>
        /// Gets the series of the point.
        /// </summary>
        public Series Series { get; private set; }
    }

    /// <summary>
    /// Arguments of <see cref="ChartControl.CustomDrawSeriesPoint"/>.
    /// </summary>
    public class CustomDrawSeriesPointEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the point being drawn.
        /// </summary>
        public SeriesPoint SeriesPoint { get; private set; }

        /// <summary>
        /// Gets or sets the text of the point's label.
        /// </summary>
        public string LabelText { get; set; }
    }

    /// <summary>
    /// Arguments of <see cref="ChartControl.CustomDrawCrosshair"/>.
    /// </summary>
    public class CustomDrawCrosshairEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the groups of crosshair elements.
        /// </summary>
        public List<CrosshairElementGroup> CrosshairElementGroups { get; private set; }
    }

    /// <summary>
    /// A group of crosshair elements with a header.
    /// </summary>
    public class CrosshairElementGroup
    {
        /// <summary>
        /// Gets the elements.
        /// </summary>
        public List<CrosshairElement> CrosshairElements { get; } = new List<CrosshairElement>();

        /// <summary>
        /// Gets the header.
        /// </summary>
        public CrosshairGroupHeaderElement HeaderElement { get; } = new CrosshairGroupHeaderElement();
    }

    /// <summary>
    /// The crosshair element of a series point.
    /// </summary>
    public class CrosshairElement
    {
        /// <summary>
        /// Gets the axis label.
        /// </summary>
        public CrosshairAxisLabelElement AxisLabelElement { get; } = new CrosshairAxisLabelElement();

        /// <summary>
        /// Gets the series label.
        /// </summary>
        public CrosshairSeriesLabelElement LabelElement { get; } = new CrosshairSeriesLabelElement();

        /// <summary>
        /// Gets the point.
        /// </summary>
        public SeriesPoint SeriesPoint { get; private set; }
    }

    /// <summary>
    /// The header of a crosshair group.
    /// </summary>
    public class CrosshairGroupHeaderElement
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// The axis label of a crosshair element.
    /// </summary>
    public class CrosshairAxisLabelElement
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// The series label of a crosshair element.
    /// </summary>
    public class CrosshairSeriesLabelElement
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }
    }
}

namespace DevExpress.Charts.Native
{
    /// <summary>
    /// An axis of a chart.
    /// </summary>
    public interface IAxisData
    {
    }

    /// <summary>
    /// A point in chart pixels.
    /// </summary>
    public struct GPoint2D
    {
        /// <summary>
        /// Creates the point.
        /// </summary>
        /// <param name="pX">The x coordinate.</param>
        /// <param name="pY">The y coordinate.</param>
        public GPoint2D(int pX, int pY)
        {
            this.X = pX;
            this.Y = pY;
        }

        /// <summary>
        /// Gets the x coordinate.
        /// </summary>
        public int X { get; }

        /// <summary>
        /// Gets the y coordinate.
        /// </summary>
        public int Y { get; }
    }

    /// <summary>
    /// The direction of a zoom.
    /// </summary>
    public enum ZoomingKind
    {
        /// <summary>Zoom in.</summary>
        ZoomIn,

        /// <summary>Zoom out.</summary>
        ZoomOut
    }

    /// <summary>
    /// The navigation that causes a zoom or scroll.
    /// </summary>
    public enum NavigationType
    {
        /// <summary>One page up.</summary>
        PageUp,

        /// <summary>One page down.</summary>
        PageDown
    }
}
