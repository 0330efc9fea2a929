// Stand-in for the DevExpress export engine: writes tables and pictures as text, CSV, HTML, MHT, RTF, XLS (XML spreadsheet), XLSX, PDF, XPS and image files.
namespace DevExpress.XtraPrinting
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Net;
    using System.Security;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;
    using System.Xml.Linq;

    /// <summary>
    /// A table to export: column headers and rows of cell texts.
    /// </summary>
    internal sealed class ExportTable
    {
        /// <summary>
        /// Gets the column headers.
        /// </summary>
        public List<string> Headers { get; } = new List<string>();

        /// <summary>
        /// Gets the rows.
        /// </summary>
        public List<List<string>> Rows { get; } = new List<List<string>>();

        /// <summary>
        /// Gets the headers followed by the rows.
        /// </summary>
        public IEnumerable<List<string>> AllRows
        {
            get
            {
                return new[] { this.Headers }.Concat(this.Rows);
            }
        }

        /// <summary>
        /// Builds a table from the public properties of the objects of a sequence.
        /// </summary>
        /// <param name="pItems">The objects.</param>
        /// <returns>The table.</returns>
        public static ExportTable FromObjects(System.Collections.IEnumerable pItems)
        {
            ExportTable lTable = new ExportTable();
            if (pItems == null)
            {
                return lTable;
            }

            System.ComponentModel.PropertyDescriptorCollection lProperties = null;
            foreach (object lItem in pItems)
            {
                if (lProperties == null)
                {
                    lProperties = System.ComponentModel.TypeDescriptor.GetProperties(lItem);
                    lTable.Headers.AddRange(lProperties.Cast<System.ComponentModel.PropertyDescriptor>().Select(x => x.DisplayName));
                }

                lTable.Rows.Add(lProperties.Cast<System.ComponentModel.PropertyDescriptor>().Select(x => Convert.ToString(x.GetValue(lItem), CultureInfo.CurrentCulture)).ToList());
            }

            return lTable;
        }
    }

    /// <summary>
    /// Writes tables in the export formats.
    /// </summary>
    internal static class TableExporter
    {
        #region Constants

        private const string cSpreadsheetNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private const string cRelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        #endregion

        #region Methods

        /// <summary>
        /// Writes the table as separated text.
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <param name="pStream">The stream; it is left open.</param>
        /// <param name="pOptions">The separator and encoding.</param>
        public static void WriteText(ExportTable pTable, Stream pStream, TextExportOptions pOptions)
        {
            string lSeparator = pOptions.Separator ?? "\t";
            StreamWriter lWriter = new StreamWriter(pStream, pOptions.Encoding ?? Encoding.UTF8);
            foreach (List<string> lRow in pTable.AllRows)
            {
                lWriter.WriteLine(string.Join(lSeparator, lRow.Select(x => Quote(x, lSeparator))));
            }

            lWriter.Flush();
        }

        /// <summary>
        /// Gets the table as an HTML document.
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <returns>The HTML text.</returns>
        public static string ToHtml(ExportTable pTable)
        {
            StringBuilder lBuilder = new StringBuilder();
            lBuilder.AppendLine("<!DOCTYPE html>");
            lBuilder.AppendLine("<html><head><meta charset=\"utf-8\"></head><body><table border=\"1\" cellspacing=\"0\">");
            lBuilder.Append("<tr>");
            foreach (string lHeader in pTable.Headers)
            {
                lBuilder.Append("<th>").Append(WebUtility.HtmlEncode(lHeader)).Append("</th>");
            }

            lBuilder.AppendLine("</tr>");
            foreach (List<string> lRow in pTable.Rows)
            {
                lBuilder.Append("<tr>");
                foreach (string lCell in lRow)
                {
                    lBuilder.Append("<td>").Append(WebUtility.HtmlEncode(lCell)).Append("</td>");
                }

                lBuilder.AppendLine("</tr>");
            }

            lBuilder.AppendLine("</table></body></html>");
            return lBuilder.ToString();
        }

        /// <summary>
        /// Writes an HTML document, and an optional PNG picture it shows as "image.png", as a web archive (MHT).
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        /// <param name="pHtml">The HTML text.</param>
        /// <param name="pPng">The PNG picture, or null.</param>
        public static void WriteMht(string pFilePath, string pHtml, byte[] pPng)
        {
            const string cBoundary = "----=_NextPart_000_0000";
            StringBuilder lBuilder = new StringBuilder();
            lBuilder.Append("MIME-Version: 1.0\r\n");
            lBuilder.Append("Content-Type: multipart/related; boundary=\"" + cBoundary + "\"; type=\"text/html\"\r\n\r\n");
            lBuilder.Append("--" + cBoundary + "\r\n");
            lBuilder.Append("Content-Type: text/html; charset=\"utf-8\"\r\nContent-Transfer-Encoding: base64\r\nContent-Location: file:///index.html\r\n\r\n");
            lBuilder.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(pHtml), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            if (pPng != null)
            {
                lBuilder.Append("--" + cBoundary + "\r\n");
                lBuilder.Append("Content-Type: image/png\r\nContent-Transfer-Encoding: base64\r\nContent-Location: file:///image.png\r\n\r\n");
                lBuilder.Append(Convert.ToBase64String(pPng, Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            }

            lBuilder.Append("--" + cBoundary + "--\r\n");
            File.WriteAllText(pFilePath, lBuilder.ToString(), Encoding.ASCII);
        }

        /// <summary>
        /// Gets the table, or a PNG picture, as an RTF document.
        /// </summary>
        /// <param name="pTable">The table, or null.</param>
        /// <param name="pPng">The PNG picture, or null.</param>
        /// <returns>The RTF text.</returns>
        public static string ToRtf(ExportTable pTable, byte[] pPng)
        {
            StringBuilder lBuilder = new StringBuilder();
            lBuilder.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\fs18\r\n");
            if (pTable != null)
            {
                int lColumnCount = Math.Max(1, pTable.Headers.Count);
                foreach (List<string> lRow in pTable.AllRows)
                {
                    lBuilder.Append("\\trowd\\trgaph60");
                    for (int i = 1; i <= lColumnCount; i++)
                    {
                        lBuilder.Append("\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs\\cellx").Append(i * 9000 / lColumnCount);
                    }

                    foreach (string lCell in lRow)
                    {
                        lBuilder.Append("\\pard\\intbl ").Append(EscapeRtf(lCell)).Append("\\cell");
                    }

                    lBuilder.Append("\\row\r\n");
                }
            }

            if (pPng != null)
            {
                BitmapDecoder lDecoder = BitmapDecoder.Create(new MemoryStream(pPng), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                BitmapFrame lFrame = lDecoder.Frames[0];
                lBuilder.Append("{\\pict\\pngblip\\picw").Append(lFrame.PixelWidth).Append("\\pich").Append(lFrame.PixelHeight);
                lBuilder.Append("\\picwgoal").Append(lFrame.PixelWidth * 15).Append("\\pichgoal").Append(lFrame.PixelHeight * 15).Append("\r\n");
                lBuilder.Append(BitConverter.ToString(pPng).Replace("-", string.Empty)).Append("}\r\n");
            }

            lBuilder.Append("}");
            return lBuilder.ToString();
        }

        /// <summary>
        /// Gets the table as an Excel XML spreadsheet (the .xls format Excel reads as XML).
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <returns>The XML text.</returns>
        public static string ToSpreadsheetXml(ExportTable pTable)
        {
            XNamespace lSs = "urn:schemas-microsoft-com:office:spreadsheet";
            XElement lTableElement = new XElement(lSs + "Table");
            foreach (List<string> lRow in pTable.AllRows)
            {
                lTableElement.Add(new XElement(lSs + "Row", lRow.Select(x => new XElement(lSs + "Cell", new XElement(lSs + "Data", new XAttribute(lSs + "Type", "String"), x)))));
            }

            XDocument lDocument = new XDocument(
                new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(lSs + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", lSs), new XElement(lSs + "Worksheet", new XAttribute(lSs + "Name", "Sheet1"), lTableElement)));
            return "<?xml version=\"1.0\"?>\r\n" + lDocument.ToString();
        }

        /// <summary>
        /// Writes the table as an Office Open XML workbook.
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <param name="pFilePath">The file path.</param>
        public static void WriteXlsx(ExportTable pTable, string pFilePath)
        {
            XNamespace lMain = cSpreadsheetNamespace;
            XNamespace lRelationships = cRelationshipNamespace;
            using (Package lPackage = Package.Open(pFilePath, FileMode.Create))
            {
                Uri lWorkbookUri = new Uri("/xl/workbook.xml", UriKind.Relative);
                Uri lSheetUri = new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative);
                PackagePart lWorkbookPart = lPackage.CreatePart(lWorkbookUri, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
                PackagePart lSheetPart = lPackage.CreatePart(lSheetUri, "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
                lPackage.CreateRelationship(lWorkbookUri, TargetMode.Internal, cRelationshipNamespace + "/officeDocument", "rId1");
                lWorkbookPart.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal, cRelationshipNamespace + "/worksheet", "rId1");
                XDocument lWorkbook = new XDocument(new XElement(lMain + "workbook", new XAttribute(XNamespace.Xmlns + "r", lRelationships), new XElement(lMain + "sheets", new XElement(lMain + "sheet", new XAttribute("name", "Sheet1"), new XAttribute("sheetId", 1), new XAttribute(lRelationships + "id", "rId1")))));
                XElement lSheetData = new XElement(lMain + "sheetData");
                int lRowNumber = 1;
                foreach (List<string> lRow in pTable.AllRows)
                {
                    XElement lRowElement = new XElement(lMain + "row", new XAttribute("r", lRowNumber));
                    for (int i = 0; i < lRow.Count; i++)
                    {
                        lRowElement.Add(new XElement(lMain + "c", new XAttribute("r", ColumnName(i) + lRowNumber), new XAttribute("t", "inlineStr"), new XElement(lMain + "is", new XElement(lMain + "t", lRow[i]))));
                    }

                    lSheetData.Add(lRowElement);
                    lRowNumber++;
                }

                XDocument lSheet = new XDocument(new XElement(lMain + "worksheet", lSheetData));
                using (Stream lStream = lWorkbookPart.GetStream(FileMode.Create))
                {
                    lWorkbook.Save(lStream);
                }

                using (Stream lStream = lSheetPart.GetStream(FileMode.Create))
                {
                    lSheet.Save(lStream);
                }
            }
        }

        /// <summary>
        /// Gets the table as a flow document.
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <returns>The document.</returns>
        public static FlowDocument ToFlowDocument(ExportTable pTable)
        {
            Table lTable = new Table { CellSpacing = 0, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5) };
            for (int i = 0; i < pTable.Headers.Count; i++)
            {
                lTable.Columns.Add(new TableColumn());
            }

            TableRowGroup lGroup = new TableRowGroup();
            bool lIsHeader = true;
            foreach (List<string> lRow in pTable.AllRows)
            {
                TableRow lTableRow = new TableRow();
                foreach (string lCell in lRow)
                {
                    Paragraph lParagraph = new Paragraph(new Run(lCell)) { Margin = new Thickness(2) };
                    if (lIsHeader)
                    {
                        lParagraph.FontWeight = FontWeights.Bold;
                    }

                    lTableRow.Cells.Add(new TableCell(lParagraph) { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5) });
                }

                lGroup.Rows.Add(lTableRow);
                lIsHeader = false;
            }

            lTable.RowGroups.Add(lGroup);
            return new FlowDocument(lTable) { FontSize = 10, FontFamily = new FontFamily("Arial"), PagePadding = new Thickness(48) };
        }

        /// <summary>
        /// Writes the table as an XPS document.
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <param name="pFilePath">The file path.</param>
        public static void WriteXps(ExportTable pTable, string pFilePath)
        {
            FlowDocument lDocument = ToFlowDocument(pTable);
            lDocument.PageWidth = 1122;
            lDocument.PageHeight = 793;
            lDocument.ColumnWidth = 1122;
            using (XpsDocument lXps = new XpsDocument(pFilePath, FileAccess.ReadWrite))
            {
                XpsDocument.CreateXpsDocumentWriter(lXps).Write(((IDocumentPaginatorSource)lDocument).DocumentPaginator);
            }
        }

        /// <summary>
        /// Writes a picture as an XPS document.
        /// </summary>
        /// <param name="pVisual">The picture.</param>
        /// <param name="pFilePath">The file path.</param>
        public static void WriteXps(Visual pVisual, string pFilePath)
        {
            using (XpsDocument lXps = new XpsDocument(pFilePath, FileAccess.ReadWrite))
            {
                XpsDocument.CreateXpsDocumentWriter(lXps).Write(pVisual);
            }
        }

        /// <summary>
        /// Quotes a value that holds the separator, a quote or a line break.
        /// </summary>
        /// <param name="pValue">The value.</param>
        /// <param name="pSeparator">The separator.</param>
        /// <returns>The value as written.</returns>
        private static string Quote(string pValue, string pSeparator)
        {
            if (pValue.Contains(pSeparator) || pValue.Contains("\"") || pValue.Contains("\n") || pValue.Contains("\r"))
            {
                return "\"" + pValue.Replace("\"", "\"\"") + "\"";
            }

            return pValue;
        }

        /// <summary>
        /// Escapes text for RTF.
        /// </summary>
        /// <param name="pText">The text.</param>
        /// <returns>The escaped text.</returns>
        private static string EscapeRtf(string pText)
        {
            StringBuilder lBuilder = new StringBuilder();
            foreach (char lChar in pText)
            {
                if (lChar == '\\' || lChar == '{' || lChar == '}')
                {
                    lBuilder.Append('\\').Append(lChar);
                }
                else if (lChar == '\n')
                {
                    lBuilder.Append("\\line ");
                }
                else if (lChar > 127)
                {
                    lBuilder.Append("\\u").Append((short)lChar).Append('?');
                }
                else if (lChar != '\r')
                {
                    lBuilder.Append(lChar);
                }
            }

            return lBuilder.ToString();
        }

        /// <summary>
        /// Gets the spreadsheet name of a column (A, B, ..., AA, ...).
        /// </summary>
        /// <param name="pIndex">The zero-based column index.</param>
        /// <returns>The name.</returns>
        private static string ColumnName(int pIndex)
        {
            string lName = string.Empty;
            for (int i = pIndex + 1; i > 0; i = (i - 1) / 26)
            {
                lName = (char)('A' + (i - 1) % 26) + lName;
            }

            return lName;
        }

        #endregion
    }

    /// <summary>
    /// Writes pictures of elements.
    /// </summary>
    internal static class ImageExporter
    {
        /// <summary>
        /// Gets a picture of an element as PNG.
        /// </summary>
        /// <param name="pElement">The element.</param>
        /// <returns>The PNG bytes.</returns>
        public static byte[] ToPng(FrameworkElement pElement)
        {
            return Encode(pElement, new PngBitmapEncoder());
        }

        /// <summary>
        /// Gets a picture of an element as JPEG.
        /// </summary>
        /// <param name="pElement">The element.</param>
        /// <param name="pWidth">The pixel width.</param>
        /// <param name="pHeight">The pixel height.</param>
        /// <returns>The JPEG bytes.</returns>
        public static byte[] ToJpeg(FrameworkElement pElement, out int pWidth, out int pHeight)
        {
            BitmapSource lBitmap = Render(pElement);
            pWidth = lBitmap.PixelWidth;
            pHeight = lBitmap.PixelHeight;
            JpegBitmapEncoder lEncoder = new JpegBitmapEncoder { QualityLevel = 90 };
            // JPEG has no transparency: the picture is drawn on white.
            FormatConvertedBitmap lOpaque = new FormatConvertedBitmap(Flatten(lBitmap), PixelFormats.Bgr24, null, 0);
            lEncoder.Frames.Add(BitmapFrame.Create(lOpaque));
            using (MemoryStream lStream = new MemoryStream())
            {
                lEncoder.Save(lStream);
                return lStream.ToArray();
            }
        }

        /// <summary>
        /// Writes a picture of an element in an image format.
        /// </summary>
        /// <param name="pElement">The element.</param>
        /// <param name="pStream">The stream.</param>
        /// <param name="pFormat">The format; formats GDI+ cannot write are written as PNG.</param>
        public static void Write(FrameworkElement pElement, Stream pStream, System.Drawing.Imaging.ImageFormat pFormat)
        {
            using (MemoryStream lPng = new MemoryStream(ToPng(pElement)))
            using (System.Drawing.Bitmap lBitmap = new System.Drawing.Bitmap(lPng))
            {
                lBitmap.Save(pStream, pFormat ?? System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Renders an element to a bitmap at its current size.
        /// </summary>
        /// <param name="pElement">The element.</param>
        /// <returns>The bitmap.</returns>
        private static BitmapSource Render(FrameworkElement pElement)
        {
            int lWidth = Math.Max(1, (int)Math.Ceiling(pElement.ActualWidth));
            int lHeight = Math.Max(1, (int)Math.Ceiling(pElement.ActualHeight));
            RenderTargetBitmap lBitmap = new RenderTargetBitmap(lWidth, lHeight, 96, 96, PixelFormats.Pbgra32);
            lBitmap.Render(pElement);
            return lBitmap;
        }

        /// <summary>
        /// Draws a bitmap on white.
        /// </summary>
        /// <param name="pBitmap">The bitmap.</param>
        /// <returns>The opaque bitmap.</returns>
        private static BitmapSource Flatten(BitmapSource pBitmap)
        {
            DrawingVisual lVisual = new DrawingVisual();
            using (DrawingContext lContext = lVisual.RenderOpen())
            {
                Rect lRect = new Rect(0, 0, pBitmap.PixelWidth, pBitmap.PixelHeight);
                lContext.DrawRectangle(Brushes.White, null, lRect);
                lContext.DrawImage(pBitmap, lRect);
            }

            RenderTargetBitmap lResult = new RenderTargetBitmap(pBitmap.PixelWidth, pBitmap.PixelHeight, 96, 96, PixelFormats.Pbgra32);
            lResult.Render(lVisual);
            return lResult;
        }

        /// <summary>
        /// Encodes a picture of an element.
        /// </summary>
        /// <param name="pElement">The element.</param>
        /// <param name="pEncoder">The encoder.</param>
        /// <returns>The encoded bytes.</returns>
        private static byte[] Encode(FrameworkElement pElement, BitmapEncoder pEncoder)
        {
            pEncoder.Frames.Add(BitmapFrame.Create(Render(pElement)));
            using (MemoryStream lStream = new MemoryStream())
            {
                pEncoder.Save(lStream);
                return lStream.ToArray();
            }
        }
    }

    /// <summary>
    /// Writes simple PDF documents: a table as lines of monospaced text, or one picture.
    /// </summary>
    internal static class PdfWriter
    {
        #region Constants

        private const double cPageWidth = 842;
        private const double cPageHeight = 595;
        private const double cMargin = 36;
        private const double cFontSize = 8;
        private const double cLineHeight = 10;

        #endregion

        #region Methods

        /// <summary>
        /// Writes a table as pages of aligned monospaced text (A4 landscape).
        /// </summary>
        /// <param name="pTable">The table.</param>
        /// <param name="pStream">The stream.</param>
        public static void WriteTable(ExportTable pTable, Stream pStream)
        {
            int lColumnCount = pTable.Headers.Count;
            int[] lWidths = new int[lColumnCount];
            foreach (List<string> lRow in pTable.AllRows)
            {
                for (int i = 0; i < lColumnCount && i < lRow.Count; i++)
                {
                    lWidths[i] = Math.Max(lWidths[i], Math.Min(40, lRow[i].Length));
                }
            }

            List<string> lLines = new List<string>();
            foreach (List<string> lRow in pTable.AllRows)
            {
                StringBuilder lLine = new StringBuilder();
                for (int i = 0; i < lColumnCount && i < lRow.Count; i++)
                {
                    string lCell = lRow[i].Replace("\r", " ").Replace("\n", " ");
                    lLine.Append((lCell.Length > lWidths[i] ? lCell.Substring(0, lWidths[i]) : lCell).PadRight(lWidths[i] + 2));
                }

                lLines.Add(lLine.ToString().TrimEnd());
                if (lLines.Count == 1)
                {
                    lLines.Add(new string('-', Math.Max(1, lLines[0].Length)));
                }
            }

            int lLinesPerPage = (int)((cPageHeight - 2 * cMargin) / cLineHeight);
            List<string> lPageContents = new List<string>();
            for (int lStart = 0; lStart < Math.Max(1, lLines.Count); lStart += lLinesPerPage)
            {
                StringBuilder lContent = new StringBuilder();
                lContent.Append("BT /F1 ").Append(Number(cFontSize)).Append(" Tf ").Append(Number(cLineHeight)).Append(" TL ");
                lContent.Append(Number(cMargin)).Append(' ').Append(Number(cPageHeight - cMargin)).Append(" Td\n");
                foreach (string lLine in lLines.Skip(lStart).Take(lLinesPerPage))
                {
                    lContent.Append('(').Append(EscapeText(lLine)).Append(") Tj T*\n");
                }

                lContent.Append("ET");
                lPageContents.Add(lContent.ToString());
            }

            Write(pStream, lPageContents, null, 0, 0);
        }

        /// <summary>
        /// Writes one JPEG picture, scaled to fit an A4 landscape page.
        /// </summary>
        /// <param name="pJpeg">The JPEG bytes.</param>
        /// <param name="pWidth">The pixel width.</param>
        /// <param name="pHeight">The pixel height.</param>
        /// <param name="pStream">The stream.</param>
        public static void WriteImage(byte[] pJpeg, int pWidth, int pHeight, Stream pStream)
        {
            double lScale = Math.Min(1, Math.Min((cPageWidth - 2 * cMargin) / pWidth, (cPageHeight - 2 * cMargin) / pHeight));
            double lWidth = pWidth * lScale;
            double lHeight = pHeight * lScale;
            string lContent = "q " + Number(lWidth) + " 0 0 " + Number(lHeight) + " " + Number(cMargin) + " " + Number(cPageHeight - cMargin - lHeight) + " cm /Im1 Do Q";
            Write(pStream, new List<string> { lContent }, pJpeg, pWidth, pHeight);
        }

        /// <summary>
        /// Writes the PDF objects: catalog, pages, font, optional image, and one page per content stream.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        /// <param name="pPageContents">The content streams.</param>
        /// <param name="pJpeg">The JPEG bytes of the image, or null.</param>
        /// <param name="pWidth">The pixel width of the image.</param>
        /// <param name="pHeight">The pixel height of the image.</param>
        private static void Write(Stream pStream, List<string> pPageContents, byte[] pJpeg, int pWidth, int pHeight)
        {
            Encoding lEncoding = Encoding.GetEncoding(1252);
            List<long> lOffsets = new List<long>();
            MemoryStream lBuffer = new MemoryStream();
            Action<string> lWrite = pText =>
            {
                byte[] lBytes = lEncoding.GetBytes(pText);
                lBuffer.Write(lBytes, 0, lBytes.Length);
            };
            Action<int> lBeginObject = pNumber =>
            {
                while (lOffsets.Count < pNumber)
                {
                    lOffsets.Add(0);
                }

                lOffsets[pNumber - 1] = lBuffer.Position;
                lWrite(pNumber + " 0 obj\n");
            };

            int lPageCount = pPageContents.Count;
            int lFirstPage = 5;
            lWrite("%PDF-1.4\n");
            lBeginObject(1);
            lWrite("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
            lBeginObject(2);
            lWrite("<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, lPageCount).Select(i => (lFirstPage + 2 * i) + " 0 R")) + "] /Count " + lPageCount + " >>\nendobj\n");
            lBeginObject(3);
            lWrite("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>\nendobj\n");
            lBeginObject(4);
            if (pJpeg != null)
            {
                lWrite("<< /Type /XObject /Subtype /Image /Width " + pWidth + " /Height " + pHeight + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + pJpeg.Length + " >>\nstream\n");
                lBuffer.Write(pJpeg, 0, pJpeg.Length);
                lWrite("\nendstream\nendobj\n");
            }
            else
            {
                lWrite("<< >>\nendobj\n");
            }

            for (int i = 0; i < lPageCount; i++)
            {
                int lPageNumber = lFirstPage + 2 * i;
                string lResources = "/Font << /F1 3 0 R >>" + (pJpeg != null ? " /XObject << /Im1 4 0 R >>" : string.Empty);
                lBeginObject(lPageNumber);
                lWrite("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(cPageWidth) + " " + Number(cPageHeight) + "] /Resources << " + lResources + " >> /Contents " + (lPageNumber + 1) + " 0 R >>\nendobj\n");
                byte[] lContent = lEncoding.GetBytes(pPageContents[i]);
                lBeginObject(lPageNumber + 1);
                lWrite("<< /Length " + lContent.Length + " >>\nstream\n");
                lBuffer.Write(lContent, 0, lContent.Length);
                lWrite("\nendstream\nendobj\n");
            }

            long lXref = lBuffer.Position;
            lWrite("xref\n0 " + (lOffsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long lOffset in lOffsets)
            {
                lWrite(lOffset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            }

            lWrite("trailer\n<< /Size " + (lOffsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + lXref + "\n%%EOF\n");
            lBuffer.Position = 0;
            lBuffer.CopyTo(pStream);
        }

        /// <summary>
        /// Escapes text for a PDF string.
        /// </summary>
        /// <param name="pText">The text.</param>
        /// <returns>The escaped text.</returns>
        private static string EscapeText(string pText)
        {
            return pText.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }

        /// <summary>
        /// Formats a number for PDF.
        /// </summary>
        /// <param name="pValue">The number.</param>
        /// <returns>The text.</returns>
        private static string Number(double pValue)
        {
            return pValue.ToString("0.##", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
