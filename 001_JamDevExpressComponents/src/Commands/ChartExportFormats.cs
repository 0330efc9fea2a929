/*
 * Declares the chart export formats as flags with one bit each, so several formats can be combined
 * in one value; HTML takes bit 0 and WMF bit 14.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Jam.DevExpressComponents.Commands {

	[SuppressMessage( "ReSharper", "InconsistentNaming", Justification = "These are all abbreviations that shall be upper case." )]
	[Flags]
	public enum ChartExportFormats {
		HTML  = 1 << 00,
		MHT   = 1 << 01,
		PDF   = 1 << 02,
		RTF   = 1 << 03,
		XLS   = 1 << 04,
		XLSX  = 1 << 05,
		XPS   = 1 << 06,
		BMP   = 1 << 07,
		EMF   = 1 << 08,
		GIF   = 1 << 09,
		ICO   = 1 << 10,
		JPEG  = 1 << 11,
		PNG   = 1 << 12,
		TIFF  = 1 << 13,
		WMF   = 1 << 14
	}
}
