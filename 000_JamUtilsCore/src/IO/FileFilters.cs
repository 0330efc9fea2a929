namespace Jam.IO
{
    /// <summary>
    /// File types offered in file dialogs. Several types have two spellings, as the callers use both.
    /// </summary>
    public enum FileFilters
    {
        /// <summary>Comma separated values.</summary>
        CSV,
        /// <summary>Comma separated values.</summary>
        Csv,
        /// <summary>HTML page.</summary>
        HTML,
        /// <summary>HTML page.</summary>
        Html,
        /// <summary>MHTML web archive.</summary>
        MHTML,
        /// <summary>MHT web archive.</summary>
        MHT,
        /// <summary>PDF document.</summary>
        PDF,
        /// <summary>PDF document.</summary>
        Pdf,
        /// <summary>Rich text.</summary>
        RTF,
        /// <summary>Plain text.</summary>
        Text,
        /// <summary>Excel workbook.</summary>
        Excel,
        /// <summary>Excel XML spreadsheet.</summary>
        Excel_XML,
        /// <summary>Excel 97-2003 workbook.</summary>
        XLS,
        /// <summary>Excel workbook.</summary>
        XLSX,
        /// <summary>Excel workbook.</summary>
        Xlsx,
        /// <summary>XPS document.</summary>
        XPS,
        /// <summary>Bitmap image.</summary>
        BMP,
        /// <summary>Enhanced metafile.</summary>
        EMF,
        /// <summary>GIF image.</summary>
        GIF,
        /// <summary>Icon.</summary>
        ICO,
        /// <summary>JPEG image.</summary>
        JPEG,
        /// <summary>PNG image.</summary>
        PNG,
        /// <summary>TIFF image.</summary>
        TIFF,
        /// <summary>Windows metafile.</summary>
        WMF,
        /// <summary>XML document.</summary>
        Xml
    }
}
