// Stand-in for DevExpress.Xpf.Printing and DevExpress.XtraPrinting: printable controls printed through the WPF print dialog, and the export options.
namespace DevExpress.Xpf.Printing
{
    using System;
    using System.ComponentModel;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Threading;
    using DevExpress.Xpf.Grid;
    using DevExpress.XtraPrinting;

    /// <summary>
    /// A control that can be printed by a <see cref="PrintableControlLink"/>.
    /// </summary>
    public interface IPrintableControl
    {
    }

    /// <summary>
    /// Base class of print links.
    /// </summary>
    public abstract class LinkBase : IDisposable
    {
        #region Events

        /// <summary>
        /// Raised when printing has ended or was cancelled.
        /// </summary>
        public event AsyncCompletedEventHandler PrintCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the pages are printed in landscape orientation.
        /// </summary>
        public bool Landscape { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the print dialog and prints, after the current dispatcher work; raises <see cref="PrintCompleted"/> at the end.
        /// </summary>
        public void PrintAsync()
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(this.Print), DispatcherPriority.Background);
        }

        /// <summary>
        /// Releases the link.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Prints with the chosen print dialog.
        /// </summary>
        /// <param name="pPrintDialog">The print dialog the user confirmed.</param>
        protected abstract void PrintCore(PrintDialog pPrintDialog);

        /// <summary>
        /// Releases the link.
        /// </summary>
        /// <param name="pDisposing">True when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool pDisposing)
        {
        }

        /// <summary>
        /// Shows the print dialog, prints and raises <see cref="PrintCompleted"/>.
        /// </summary>
        private void Print()
        {
            Exception lError = null;
            bool lCancelled = false;
            try
            {
                PrintDialog lPrintDialog = new PrintDialog();
                if (this.Landscape)
                {
                    lPrintDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
                }

                if (lPrintDialog.ShowDialog() == true)
                {
                    this.PrintCore(lPrintDialog);
                }
                else
                {
                    lCancelled = true;
                }
            }
            catch (Exception lException)
            {
                lError = lException;
            }

            AsyncCompletedEventHandler lHandler = this.PrintCompleted;
            if (lHandler != null)
            {
                lHandler(this, new AsyncCompletedEventArgs(lError, lCancelled, null));
            }
        }

        #endregion
    }

    /// <summary>
    /// Prints a printable control: a table view as a table of its rows, other controls as a picture.
    /// </summary>
    public class PrintableControlLink : LinkBase
    {
        #region Fields

        private readonly IPrintableControl m_PrintableControl;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the link of a control.
        /// </summary>
        /// <param name="pPrintableControl">The control.</param>
        public PrintableControlLink(IPrintableControl pPrintableControl)
        {
            this.m_PrintableControl = pPrintableControl;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prints the control.
        /// </summary>
        /// <param name="pPrintDialog">The print dialog the user confirmed.</param>
        protected override void PrintCore(PrintDialog pPrintDialog)
        {
            TableView lTableView = this.m_PrintableControl as TableView;
            if (lTableView != null)
            {
                FlowDocument lDocument = TableExporter.ToFlowDocument(lTableView.GetExportTable(lTableView.PrintSelectedRowsOnly));
                lDocument.PageWidth = pPrintDialog.PrintableAreaWidth;
                lDocument.PageHeight = pPrintDialog.PrintableAreaHeight;
                lDocument.ColumnWidth = pPrintDialog.PrintableAreaWidth;
                pPrintDialog.PrintDocument(((IDocumentPaginatorSource)lDocument).DocumentPaginator, "Grid");
                return;
            }

            FrameworkElement lElement = this.m_PrintableControl as FrameworkElement;
            if (lElement == null)
            {
                return;
            }

            // The picture is scaled proportionally to fit the page.
            double lScale = Math.Min(pPrintDialog.PrintableAreaWidth / Math.Max(1, lElement.ActualWidth), pPrintDialog.PrintableAreaHeight / Math.Max(1, lElement.ActualHeight));
            DrawingVisual lVisual = new DrawingVisual();
            using (DrawingContext lContext = lVisual.RenderOpen())
            {
                lContext.PushTransform(new ScaleTransform(lScale, lScale));
                lContext.DrawRectangle(new VisualBrush(lElement), null, new Rect(0, 0, lElement.ActualWidth, lElement.ActualHeight));
            }

            pPrintDialog.PrintVisual(lVisual, "Chart");
        }

        #endregion
    }
}

namespace DevExpress.XtraPrinting
{
    using System.Drawing.Imaging;
    using System.Text;

    /// <summary>
    /// Options of an image export.
    /// </summary>
    public class ImageExportOptions
    {
        /// <summary>
        /// Creates the options for a format.
        /// </summary>
        /// <param name="pFormat">The image format.</param>
        public ImageExportOptions(ImageFormat pFormat)
        {
            this.Format = pFormat;
        }

        /// <summary>
        /// Gets or sets the image format.
        /// </summary>
        public ImageFormat Format { get; set; }
    }

    /// <summary>
    /// Options of a text export.
    /// </summary>
    public class TextExportOptions
    {
        /// <summary>
        /// Creates options with a tab separator and UTF-8 encoding.
        /// </summary>
        public TextExportOptions()
            : this("\t")
        {
        }

        /// <summary>
        /// Creates options with a separator and UTF-8 encoding.
        /// </summary>
        /// <param name="pSeparator">The separator of the values.</param>
        public TextExportOptions(string pSeparator)
        {
            this.Separator = pSeparator;
            this.Encoding = Encoding.UTF8;
        }

        /// <summary>
        /// Gets or sets the separator of the values.
        /// </summary>
        public string Separator { get; set; }

        /// <summary>
        /// Gets or sets the encoding of the text.
        /// </summary>
        public Encoding Encoding { get; set; }
    }

    /// <summary>
    /// Options of a PDF export.
    /// </summary>
    public class PdfExportOptions
    {
        /// <summary>
        /// Gets or sets whether images are stored as JPEG.
        /// </summary>
        public bool ConvertImagesToJpeg { get; set; }
    }
}
