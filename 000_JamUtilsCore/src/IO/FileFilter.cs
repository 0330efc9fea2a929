/*
 * Turns one FileFilters value into a file dialog filter pair: the switch picks a description and
 * an extension, and one invariant-culture format joins them, so each case only sets the two
 * locals.
 */
using System;
using System.Globalization;

namespace Jam.IO
{
    /// <summary>
    /// Builds file dialog filters.
    /// </summary>
    public static class FileFilter
    {
        /// <summary>
        /// Returns one file dialog filter pair for the file type, "Description (*.ext)|*.ext".
        /// </summary>
        /// <param name="pFilter">The file type.</param>
        /// <returns>The filter pair.</returns>
        public static string GetFilterString(this FileFilters pFilter)
        {
            string lDescription;
            string lExtension;

            // Both spellings of a type (CSV and Csv, HTML and Html, PDF and Pdf; also Excel, XLSX
            // and Xlsx) fall through to one case, so they give the same filter.
            switch (pFilter)
            {
                case FileFilters.CSV:
                case FileFilters.Csv:       lDescription = "CSV file";              lExtension = "csv";  break;
                case FileFilters.HTML:
                case FileFilters.Html:      lDescription = "HTML file";             lExtension = "html"; break;
                case FileFilters.MHTML:     lDescription = "MHTML file";            lExtension = "mhtml"; break;
                case FileFilters.MHT:       lDescription = "MHT file";              lExtension = "mht";  break;
                case FileFilters.PDF:
                case FileFilters.Pdf:       lDescription = "PDF file";              lExtension = "pdf";  break;
                case FileFilters.RTF:       lDescription = "Rich text file";        lExtension = "rtf";  break;
                case FileFilters.Text:      lDescription = "Text file";             lExtension = "txt";  break;
                case FileFilters.Excel:
                case FileFilters.XLSX:
                case FileFilters.Xlsx:      lDescription = "Excel file";            lExtension = "xlsx"; break;
                // Excel_XML and Xml both match *.xml; only their descriptions differ.
                case FileFilters.Excel_XML: lDescription = "Excel XML file";        lExtension = "xml";  break;
                case FileFilters.XLS:       lDescription = "Excel 97-2003 file";    lExtension = "xls";  break;
                case FileFilters.XPS:       lDescription = "XPS file";              lExtension = "xps";  break;
                case FileFilters.BMP:       lDescription = "Bitmap image";          lExtension = "bmp";  break;
                case FileFilters.EMF:       lDescription = "EMF image";             lExtension = "emf";  break;
                case FileFilters.GIF:       lDescription = "GIF image";             lExtension = "gif";  break;
                case FileFilters.ICO:       lDescription = "Icon";                  lExtension = "ico";  break;
                // Only the three-letter forms jpg and tif are listed, so files ending in .jpeg or
                // .tiff do not match these filters.
                case FileFilters.JPEG:      lDescription = "JPEG image";            lExtension = "jpg";  break;
                case FileFilters.PNG:       lDescription = "PNG image";             lExtension = "png";  break;
                case FileFilters.TIFF:      lDescription = "TIFF image";            lExtension = "tif";  break;
                case FileFilters.WMF:       lDescription = "WMF image";             lExtension = "wmf";  break;
                case FileFilters.Xml:       lDescription = "XML file";              lExtension = "xml";  break;
                default:
                    // Any value without a case, such as an integer cast to FileFilters, throws
                    // here; every other path assigns both locals before the break, which is what
                    // lets the format line read them.
                    throw new ArgumentOutOfRangeException("pFilter", pFilter, null);
            }

            // The extension is used twice, so PNG gives "PNG image (*.png)|*.png", the description
            // and the pattern split by "|".
            return String.Format(CultureInfo.InvariantCulture, "{0} (*.{1})|*.{1}", lDescription, lExtension);
        }
    }
}
