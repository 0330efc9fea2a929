/*
 * Provides four routed commands that any DevExpress ChartControl answers: copy to clipboard,
 * export, print and zoom. The static constructor registers class-level command bindings for the
 * ChartControl type. Each binding casts the sender to ChartControl; export also casts the command
 * parameter to ChartExportFormats, and zoom to ZoomOptions. Copy, export and print share one
 * CanExecute test that requires a non-empty enumerable data source. Zoom reads two non-public Pane
 * properties through cached reflection and walks the panes of the XY diagram. CanZoom hooks chart
 * events once per chart so WPF re-queries zoom availability after data or zoom changes.
 */
namespace Jam.DevExpressComponents.Commands {
#region Using Directives

using DevExpress.Charts.Native;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Jam.ExtensionMethods;
using Jam.IO;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

#endregion

public static class ChartCommands {
  
  /// <summary>
  /// Maps each export format to the file dialog filter used for it; Export looks up every requested
  /// format here, so a format without an entry throws KeyNotFoundException.
  /// </summary>
  private static readonly IDictionary<ChartExportFormats, FileFilters> cChartExportFormatsToFileFiltersMapping =
      new Dictionary<ChartExportFormats, FileFilters> {
        { ChartExportFormats.HTML, FileFilters.HTML },
        { ChartExportFormats.MHT, FileFilters.MHT },
        { ChartExportFormats.PDF, FileFilters.PDF },
        { ChartExportFormats.RTF, FileFilters.RTF },
        { ChartExportFormats.XLS, FileFilters.XLS },
        { ChartExportFormats.XLSX, FileFilters.XLSX },
        { ChartExportFormats.XPS, FileFilters.XPS },
        { ChartExportFormats.BMP, FileFilters.BMP },
        { ChartExportFormats.EMF, FileFilters.EMF },
        { ChartExportFormats.GIF, FileFilters.GIF },
        { ChartExportFormats.ICO, FileFilters.ICO },
        { ChartExportFormats.JPEG, FileFilters.JPEG },
        { ChartExportFormats.PNG, FileFilters.PNG },
        { ChartExportFormats.TIFF, FileFilters.TIFF },
        { ChartExportFormats.WMF, FileFilters.WMF },
      }
      ;
  private static readonly RoutedCommand cCopyToClipboardCommand =
      new RoutedCommand(
          "ChartControlCopyToClipboardCommand",
          typeof(ChartCommands)
      );
  private static readonly RoutedCommand cExportCommand =
      new RoutedCommand(
          "ChartControlExportCommand",
          typeof(ChartCommands)
      );
  private static readonly RoutedCommand cPrintCommand =
      new RoutedCommand(
          "ChartControlPrintCommand",
          typeof(ChartCommands)
      );
  private static readonly RoutedCommand cZoomCommand =
      new RoutedCommand(
          "ChartControlZoomCommand",
          typeof(ChartCommands)
      );
  /// <summary>
  /// Per-chart flag, false by default, that CanZoom sets after hooking its requery handlers, so the
  /// handlers are added only once per ChartControl.
  /// </summary>
  private static readonly DependencyProperty cAreZoomRequeryHandlersAddedProperty =
      DependencyProperty.RegisterAttached(
          "AreZoomRequeryHandlersAdded",
          typeof(Boolean),
          typeof(ChartCommands)
      );
  /// <summary>
  /// Both lookups run on first Value access; if a property is missing, Lazy caches the
  /// MemberAccessException from PropertyInfoFactory and throws it again on every later access.
  /// </summary>
  private static readonly Lazy<PropertyInfo> cPaneAxesContainerPropertyInfoLazy =
      new Lazy<PropertyInfo>(() => PropertyInfoFactory<Pane>("PaneAxesContainer"));
  private static readonly Lazy<PropertyInfo> cViewPortPropertyInfoLazy =
      new Lazy<PropertyInfo>(() => PropertyInfoFactory<Pane>("Viewport"));
  public static RoutedCommand CopyToClipboardCommand {
    get {
      return cCopyToClipboardCommand;
    }
  }

  public static RoutedCommand ExportCommand {
    get {
      return cExportCommand;
    }
  }
  public static RoutedCommand PrintCommand {
    get {
      return cPrintCommand;
    }
  }
  public static RoutedCommand ZoomCommand {
    get {
      return cZoomCommand;
    }
  }

  /// <summary>
  /// Class command bindings apply to every ChartControl instance, so the commands work on any chart
  /// without per-instance bindings; this constructor runs before the first use of any member of the
  /// class, such as reading a command property.
  /// </summary>
  [SuppressMessage(
      "Microsoft.Performance",
      "CA1810:InitializeReferenceTypeStaticFieldsInline",
      Justification = "Static constructor is necessary to register command bindings."
  )]
  static ChartCommands() {
    Type lChartControlType = typeof(ChartControl);
    CommandManager.RegisterClassCommandBinding(
        lChartControlType,
        new CommandBinding(
            cCopyToClipboardCommand,
            (s, _) => CopyToClipboard((ChartControl)s),
            (s, e) => e.CanExecute = CanExport((ChartControl)s)
        )
    );
    CommandManager.RegisterClassCommandBinding(
        lChartControlType,
        new CommandBinding(
            cExportCommand,
            (s, e) => Export((ChartControl)s, (ChartExportFormats)e.Parameter),
            (s, e) => e.CanExecute = CanExport((ChartControl)s)
        )
    );
    CommandManager.RegisterClassCommandBinding(
        lChartControlType,
        new CommandBinding(
            cPrintCommand,
            (s, _) => Print((ChartControl)s),
            (s, e) => e.CanExecute = CanExport((ChartControl)s)
        )
    );
    CommandManager.RegisterClassCommandBinding(
        lChartControlType,
        new CommandBinding(
            cZoomCommand,
            (s, e) => Zoom((ChartControl)s, (ZoomOptions)e.Parameter),
            (s, e) => e.CanExecute = CanZoom((ChartControl)s, (ZoomOptions)e.Parameter)
        )
    );
  }

  private static void CopyToClipboard(ChartControl pChartControl) {
    using (MemoryStream lMemoryStream = new MemoryStream()) {
      pChartControl.ExportToImage(
          lMemoryStream,
          new ImageExportOptions(ImageFormat.Bmp)
      );
      // Rewinds the stream so BitmapImage decodes the exported BMP from its start.
      lMemoryStream.Position = 0;
      BitmapImage lBitmapImage = new BitmapImage();
      lBitmapImage.BeginInit();
      lBitmapImage.StreamSource = lMemoryStream;
      // OnLoad decodes the whole image during EndInit, which is needed because the stream is
      // disposed when the using block ends; Freeze then makes the bitmap read-only before it goes
      // to the clipboard.
      lBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
      lBitmapImage.EndInit();
      lBitmapImage.Freeze();
      Clipboard.SetImage(lBitmapImage);
    }
  }

  /// <summary>
  /// Copy, export and print are enabled only when the data source is an enumerable with at least
  /// one item; a null or non-enumerable source disables them.
  /// </summary>
  private static bool CanExport(ChartControl pChartControl) {
    if (pChartControl.DataSource == null) return false;
    IEnumerable lDataSourceEnumerable = pChartControl.DataSource as IEnumerable;
    // Not an IEnumerable.
    if (lDataSourceEnumerable == null) return false;
    return lDataSourceEnumerable.Any();
  }

  private static void Export(ChartControl pChartControl, ChartExportFormats pExportFormats) {
    // Builds format-to-filter pairs in the order ToList yields the requested formats; if it yields
    // PNG then PDF, the dialog shows the PNG filter first and the PDF filter second, joined by
    // '|'.
    Dictionary<ChartExportFormats, String> lSaveFileFilterByChartExportFormat =
        pExportFormats.ToList().ToDictionary(
            x => x,
            x => cChartExportFormatsToFileFiltersMapping[x].GetFilterString()
        );
    String lSaveFileFilter =
        lSaveFileFilterByChartExportFormat.Values.ToString(separator: "|");
    // The suggested file name is the current time in year-month-day_hour-minute-second form.
    SaveFileDialog lSaveFileDialog = new SaveFileDialog {
      Filter = lSaveFileFilter,
      FileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.CurrentCulture),
    };
    Boolean? lShowDialogResult = lSaveFileDialog.ShowDialog();
    // Only an explicit false from the dialog stops the export.
    if (lShowDialogResult == false) return;
    String lPath = lSaveFileDialog.FileName;
    Int32 lFilterIndex = lSaveFileDialog.FilterIndex;
    // FilterIndex is one-based, so choosing the second filter maps to index 1; Keys enumerate in
    // the same order as the Values joined into the filter, which keeps the index and the format
    // aligned.
    ChartExportFormats lChartExportFormat =
        lSaveFileFilterByChartExportFormat.Keys.ToList()[lFilterIndex - 1];
    Export(pChartControl, lPath, lChartExportFormat);
  }

  /// <summary>
  /// Sends one format to the matching ChartControl export call. Document formats have their own
  /// methods, and image formats go through ExportToImage with the matching ImageFormat. A format
  /// with no case writes nothing.
  /// </summary>
  private static void Export(ChartControl pChartControl, String pPath, ChartExportFormats pExportFormat) {
    switch (pExportFormat) {
      case ChartExportFormats.HTML:
        pChartControl.ExportToHtml(pPath);
        break;
      case ChartExportFormats.MHT:
        pChartControl.ExportToMht(pPath);
        break;
      case ChartExportFormats.PDF:
        pChartControl.ExportToPdf(pPath);
        break;
      case ChartExportFormats.RTF:
        pChartControl.ExportToRtf(pPath);
        break;
      case ChartExportFormats.XLS:
        pChartControl.ExportToXls(pPath);
        break;
      case ChartExportFormats.XLSX:
        pChartControl.ExportToXlsx(pPath);
        break;
      case ChartExportFormats.XPS:
        pChartControl.ExportToXps(pPath);
        break;
      case ChartExportFormats.BMP:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Bmp));
        break;
      case ChartExportFormats.EMF:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Emf));
        break;
      case ChartExportFormats.GIF:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Gif));
        break;
      case ChartExportFormats.ICO:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Icon));
        break;
      case ChartExportFormats.JPEG:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Jpeg));
        break;
      case ChartExportFormats.PNG:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Png));
        break;
      case ChartExportFormats.TIFF:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Tiff));
        break;
      case ChartExportFormats.WMF:
        pChartControl.ExportToImage(pPath, new ImageExportOptions(ImageFormat.Wmf));
        break;
    }
  }

  /// <summary>
  /// Looks up a non-public instance property of T by name; public properties are not matched by
  /// these flags. When the lookup returns null, it throws MemberAccessException naming the type and
  /// the property.
  /// </summary>
  private static PropertyInfo PropertyInfoFactory<T>(String pPropertyName) {
    PropertyInfo lPropertyInfo =
        typeof(T).GetProperty(
            pPropertyName,
            BindingFlags.Instance | BindingFlags.NonPublic
        )
    ;
    if (lPropertyInfo != null) return lPropertyInfo;
    throw new MemberAccessException(
        String.Format(
            CultureInfo.InvariantCulture,
            "Property '{0}.{1}' not found.",
            typeof(T).Name,
            pPropertyName
        )
    );
  }

  /// <summary>
  /// Each print replaces the chart's PrintOptions with proportional zoom, then prints
  /// asynchronously through a landscape PrintableControlLink that disposes itself when
  /// PrintCompleted fires.
  /// </summary>
  private static void Print(ChartControl pChartControl) {
    pChartControl.PrintOptions = new ChartPrintOptions {
      SizeMode = PrintSizeMode.ProportionalZoom,
    };
    PrintableControlLink lPrintableControlLink =
        new PrintableControlLink(pChartControl) {
          Landscape = true,
        };
    lPrintableControlLink.PrintCompleted +=
        (s, _) => ((PrintableControlLink)s).Dispose()
    ;
    lPrintableControlLink.PrintAsync();
  }

  private static void Zoom(ChartControl pChartControl, ZoomOptions pZoomOptions) {
    // The diagram must be an XYDiagram2D; other diagram types fail this cast.
    XYDiagram2D lDiagram = (XYDiagram2D)pChartControl.Diagram;
    List<Pane> lPanes = new List<Pane> { lDiagram.DefaultPane, };
    if (lDiagram.Panes != null) {
      lPanes.AddRange(lDiagram.Panes);
    }
    // Collects primary axes already zoomed, so a pane that shares an axis with an earlier pane is
    // skipped; for two panes sharing one X axis, only the first is zoomed, even if their Y axes
    // differ.
    ISet<IAxisData> lProcessedAxesSet = new HashSet<IAxisData>();
    foreach (Pane iPane in lPanes) {
      PaneAxesContainer lPaneAxesContainer =
          cPaneAxesContainerPropertyInfoLazy.Value.GetValue(iPane, null) as PaneAxesContainer;
      if (lPaneAxesContainer != null) {
        // Do not zoom twice grouped axes.
        if (
          lProcessedAxesSet.Contains(lPaneAxesContainer.PrimaryAxisX) ||
          lProcessedAxesSet.Contains(lPaneAxesContainer.PrimaryAxisY)
        ) {
          continue;
        }
        // Zooms around the centre of the pane's viewport, rounded to whole pixels; a viewport at
        // (10, 20) sized 101 by 50 centres on (60.5, 45), which Math.Round's round-to-even turns
        // into (60, 45).
        Rect lViewPort = (Rect)cViewPortPropertyInfoLazy.Value.GetValue(iPane, null);
        Point lCenter = new Point(
            lViewPort.Left + lViewPort.Width / 2,
            lViewPort.Top + lViewPort.Height / 2
        );
        GPoint2D lCenterGPoint2D = new GPoint2D(
            (Int32)Math.Round(lCenter.X),
            (Int32)Math.Round(lCenter.Y)
        );
        // With Percent 25 evaluated in floating point, the ratio is (100 - 25) / 100 = 0.75, so
        // zoom in passes 0.0075 and zoom out passes about 133.3.
        Double lZoomingRatio =
            (100 - pZoomOptions.Percent) / 100;
        if (pZoomOptions.Mode == ZoomMode.ZoomIn) {
          lPaneAxesContainer.Zoom(
              lCenterGPoint2D,
              lZoomingRatio / 100,
              ZoomingKind.ZoomIn,
              NavigationType.PageUp
          );
        } else if (pZoomOptions.Mode == ZoomMode.ZoomOut) {
          lPaneAxesContainer.Zoom(
              lCenterGPoint2D,
              100 / lZoomingRatio,
              ZoomingKind.ZoomOut,
              NavigationType.PageDown
          );
        } else if (pZoomOptions.Mode == ZoomMode.Reset) {
          lPaneAxesContainer.ResetZoom();
        }
        // Axes are recorded after every handled pane, reset included, so later panes sharing them
        // are skipped.
        lProcessedAxesSet.Add(lPaneAxesContainer.PrimaryAxisX);
        lProcessedAxesSet.Add(lPaneAxesContainer.PrimaryAxisY);
      }
    }
  }

  /// <summary>
  /// CanExecute for zoom. Its first call per chart hooks BoundDataChanged and the diagram's Zoom
  /// event to InvalidateRequerySuggested, so WPF re-evaluates zoom availability when data or the
  /// zoom level changes, not only on input.
  /// </summary>
  private static Boolean CanZoom(ChartControl pChartControl, ZoomOptions pZoomOptions) {
    if ((Boolean)pChartControl.GetValue(cAreZoomRequeryHandlersAddedProperty) == false) {
      pChartControl.BoundDataChanged += (_, __) => CommandManager.InvalidateRequerySuggested();
      ((XYDiagram2D)pChartControl.Diagram).Zoom += (_, __) => CommandManager.InvalidateRequerySuggested();
      pChartControl.SetValue(cAreZoomRequeryHandlersAddedProperty, true);
    }
    XYDiagram2D lDiagram = (XYDiagram2D)pChartControl.Diagram;
    List<Pane> lPanes = new List<Pane>();
    // Unlike Zoom, this method leaves a null DefaultPane out of the list.
    if (lDiagram.DefaultPane != null) {
      lPanes.Add(lDiagram.DefaultPane);
    }
    if (lDiagram.Panes != null) {
      lPanes.AddRange(lDiagram.Panes);
    }
    switch (pZoomOptions.Mode) {
      // Reset and zoom out share one test: they are enabled when at least one pane reports it can
      // zoom out.
      case ZoomMode.Reset:
      case ZoomMode.ZoomOut:
        return lPanes.Any(x => x.CanZoomOut());
      case ZoomMode.ZoomIn:
        // The zoom in operation cannot be performed if the diagram doesn't contain series.
        if (!lDiagram.Series.Any()) return false;
        return lPanes.Any(x => x.CanZoomIn());
      default:
        // Any other mode disables the command.
        return false;
    }
  }

}
}
