/*
 * Defines grid export format flags and a set of routed commands that every DevExpress GridControl
 * handles through class-level command bindings registered once in the static constructor. Each
 * binding casts the sender to GridControl and pairs an action with a can-execute check. Collapse
 * and expand work on grouped grids or tree list views. Copy, export and print need a non-empty
 * items source and a TableView. Export builds a save dialog filter from the requested format
 * flags, maps the chosen filter back to one format and dispatches to the matching DevExpress
 * export call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using Jam.ExtensionMethods;
using Jam.IO;
using Microsoft.Win32;

namespace Jam.DevExpressComponents.Commands {
	/// <summary>
	/// For the formats both enums offer, these flags sit on the same bits as ChartExportFormats.
	/// CSV and TXT are listed among the lower bits but take bits 15 and 16, so they collide with no
	/// chart format.
	/// </summary>
	[SuppressMessage( "ReSharper", "InconsistentNaming", Justification = "These are all abbreviations that shall be upper case." )]
	[Flags]
	public enum GridExportFormats {
		CSV   = 1 << 15,
		HTML  = 1 << 00,
		MHT   = 1 << 01,
		PDF   = 1 << 02,
		RTF   = 1 << 03,
		TXT   = 1 << 16,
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

	public static class GridCommands {

		/// <summary>
		/// Maps each single format flag to its file dialog filter, and all 17 enum members have an
		/// entry. A flag without an entry would make the lookup in Export throw
		/// KeyNotFoundException, so a new member needs a line here and a case in the switch below.
		/// </summary>
		private static readonly IDictionary<GridExportFormats, FileFilters> cGridExportFormatsToFileFiltersMapping = new Dictionary<GridExportFormats, FileFilters> {
			{ GridExportFormats.CSV  , FileFilters.CSV },
			{ GridExportFormats.HTML , FileFilters.HTML },
			{ GridExportFormats.MHT  , FileFilters.MHTML },
			{ GridExportFormats.PDF  , FileFilters.PDF },
			{ GridExportFormats.RTF  , FileFilters.RTF },
			{ GridExportFormats.TXT  , FileFilters.Text },
			{ GridExportFormats.XLS  , FileFilters.Excel },
			{ GridExportFormats.XLSX , FileFilters.Excel_XML },
			{ GridExportFormats.XPS  , FileFilters.XPS },
			{ GridExportFormats.BMP  , FileFilters.BMP },
			{ GridExportFormats.EMF  , FileFilters.EMF },
			{ GridExportFormats.GIF  , FileFilters.GIF },
			{ GridExportFormats.ICO  , FileFilters.ICO },
			{ GridExportFormats.JPEG , FileFilters.JPEG },
			{ GridExportFormats.PNG  , FileFilters.PNG },
			{ GridExportFormats.TIFF , FileFilters.TIFF },
			{ GridExportFormats.WMF  , FileFilters.WMF }
		};

		/// <summary>
		/// GridCommands is only the owner type; the commands act on a GridControl because the
		/// static constructor registers their bindings for that class.
		/// </summary>
		private static readonly RoutedCommand cCollapseAllCommand = new RoutedCommand( "GridControlCollapseAllCommand", typeof( GridCommands ));

		private static readonly RoutedCommand cCopyToClipboardCommand = new RoutedCommand( "GridControlCopyToClipboardCommand", typeof( GridCommands ));

		private static readonly RoutedCommand cExpandAllCommand = new RoutedCommand( "GridControlExpandAllCommand", typeof( GridCommands ));

		private static readonly RoutedCommand cExportCommand = new RoutedCommand( "GridControlExportCommand", typeof( GridCommands ));

		private static readonly RoutedCommand cPrintCommand = new RoutedCommand( "GridControlPrintCommand", typeof( GridCommands ));

		public static RoutedCommand CollapseAllCommand {
			get {
				return cCollapseAllCommand;
			}
		}

		public static RoutedCommand CopyToClipboardCommand {
			get {
				return cCopyToClipboardCommand;
			}
		}

		public static RoutedCommand ExpandAllCommand {
			get {
				return cExpandAllCommand;
			}
		}

		/// <summary>
		/// The command parameter must be a GridExportFormats value, which may combine several
		/// flags; the binding unboxes it directly.
		/// </summary>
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

		/// <summary>
		/// Runs before the first use of any member of this class, such as a command property
		/// referenced from XAML, so the bindings exist before a GridControl can receive these
		/// commands.
		/// </summary>
		[SuppressMessage( "Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Static constructor is necessary to register command bindings." )]
		static GridCommands() {
			var gridControlType = typeof( GridControl );
			CommandManager.RegisterClassCommandBinding( gridControlType, new CommandBinding( cCollapseAllCommand, (s, _) => CollapseAll(( GridControl )s ), (s, e) => e.CanExecute = CanCollapseAll(( GridControl )s )));
			// Copy and print reuse CanExport, so they are enabled under the same non-empty items
			// rule as export.
			CommandManager.RegisterClassCommandBinding( gridControlType, new CommandBinding( cCopyToClipboardCommand, (s , _) => CopyToClipboard(( GridControl )s ), (s, e) => e.CanExecute = CanExport((GridControl) s )));
			CommandManager.RegisterClassCommandBinding( gridControlType, new CommandBinding( cExpandAllCommand, (s, _) => ExpandAll(( GridControl )s ), (s, e) => e.CanExecute = CanExpandAll(( GridControl )s )));
			// Unboxing e.Parameter means a null or non-GridExportFormats parameter throws when the
			// command executes.
			CommandManager.RegisterClassCommandBinding( gridControlType, new CommandBinding( cExportCommand    , (s, e) => Export (( GridControl )s, ( GridExportFormats )e.Parameter ), (s, e) => e.CanExecute = CanExport(                     ( GridControl )s )));
			CommandManager.RegisterClassCommandBinding( gridControlType, new CommandBinding( cPrintCommand, (s, _) => Print(( GridControl )s), (s, e) => e.CanExecute = CanExport(( GridControl )s )));
		}

		private static bool CanCollapseAll( GridControl pGridControl ) {
			// True for a grouped grid and for any TreeListView, grouped or not.
			return pGridControl.IsGrouped || pGridControl.View is TreeListView;
		}

		private static void CollapseAll( GridControl pGridControl ) {
			// A tree list view collapses its nodes and returns early; any other view collapses its
			// groups.
			var treeListView = pGridControl.View as TreeListView;
			if( treeListView != null ) {
				treeListView.CollapseAllNodes();
				return;
			}
			pGridControl.CollapseAllGroups();
		}

		private static bool CanExport( GridControl pGridControl ) {
		   	// Enabled only when ItemsSource is set, is enumerable and has items; a source that is
		   	// not enumerable counts as nothing to export.
		   	if( pGridControl.ItemsSource == null ) {
		   		return false;
		   	}
			var itemsSource = pGridControl.ItemsSource as System.Collections.IEnumerable;
			if( itemsSource == null ) {
				return false;
			}
			return itemsSource.Any();
		}

		private static void CopyToClipboard( GridControl pGridControl ) {
			// Only a TableView is handled; any other view type throws NotSupportedException naming
			// that type.
			var tableView = pGridControl.View as TableView;
			if( tableView == null ) {
				throw new NotSupportedException( string.Format( CultureInfo.InvariantCulture, "The view type '{0}' is not supported yet.", pGridControl.View.GetType().Name ));
			}

			// With more than one selected row only the selection is output; with one or none the
			// whole grid is. For example, three selected rows give three rows, but a single
			// selection gives all rows. The flag stays set on the view afterwards.
			tableView.PrintSelectedRowsOnly = pGridControl.SelectedItems.Count > 1;

			using( var tempStream = new MemoryStream())
			using( var reader = new StreamReader( tempStream )) {
				// The grid is written as UTF-8 text into memory and then read back by the reader;
				// disposing the reader also closes the stream.
				tableView.ExportToText( tempStream, new DevExpress.XtraPrinting.TextExportOptions { Encoding = System.Text.Encoding.UTF8 });
				// Rewinds after writing, since otherwise ReadToEnd starts at the end and yields an
				// empty string.
				tempStream.Position = 0;
				var text = reader.ReadToEnd();
				Clipboard.SetText( text );
			}
		}

		private static bool CanExpandAll( GridControl pGridControl ) {
			return pGridControl.IsGrouped || pGridControl.View is TreeListView;
		}

		private static void ExpandAll( GridControl pGridControl ) {
			var treeListView = pGridControl.View as TreeListView;
			if( treeListView != null ) {
				treeListView.ExpandAllNodes();
				return;
			}
			pGridControl.ExpandAllGroups();
		}

		private static void Export( GridControl pGridControl, GridExportFormats pExportFormats ) {
			var tableView = pGridControl.View as TableView;
			if( tableView == null ) {
				throw new NotSupportedException( string.Format( CultureInfo.InvariantCulture, "The view type '{0}' is not supported yet.", pGridControl.View.GetType().Name ));
			}
			// Builds one filter string per requested flag, keyed by that flag; CSV | PDF, for
			// example, gives two entries.
			var exportFormatsToFileFilters = pExportFormats.ToList<GridExportFormats>().ToDictionary( x => x, x => cGridExportFormatsToFileFiltersMapping[ x ].GetFilterString());
			// Combines the filter strings, passing '|' as the separator, which is also what
			// SaveFileDialog expects between filter entries.
			var filter = exportFormatsToFileFilters.Values.ToString( "|" );
			var saveFileDialog = new SaveFileDialog {
				Filter   = filter,
				FileName = DateTime.Now.ToString( "yyyy-MM-dd_HH-mm-ss", CultureInfo.CurrentCulture )
			};
			var fileDialogResult = saveFileDialog.ShowDialog();
			// Cancelling the dialog yields false and ends the command without exporting.
			if( fileDialogResult == false ) {
				return;
			}

			var path = saveFileDialog.FileName;
			var filterIndex = saveFileDialog.FilterIndex;
			// FilterIndex is 1-based, and Keys enumerates in the same order as the Values that
			// built the filter, so filter N selects key N-1. With two filters, picking the second
			// gives FilterIndex 2 and the key at position 1.
			var exportFormat = exportFormatsToFileFilters.Keys.ToList()[ filterIndex - 1 ];

			// Same selection rule as copy and print, set just before exporting so it governs this
			// output.
			tableView.PrintSelectedRowsOnly = pGridControl.SelectedItems.Count > 1;

			Export( tableView, path, exportFormat );
		}

		/// <summary>
		/// Dispatches a single format; a combined flag value matches no case and writes nothing.
		/// </summary>
		private static void Export( TableView pTableView, string pPath, GridExportFormats pExportFormat ) {
			switch( pExportFormat ) {
				case GridExportFormats.HTML:
					pTableView.ExportToHtml( pPath );
					break;

				case GridExportFormats.MHT:
					pTableView.ExportToMht( pPath );
					break;

				case GridExportFormats.PDF:
					pTableView.ExportToPdf( pPath );
					break;

				case GridExportFormats.RTF:
					pTableView.ExportToRtf( pPath );
					break;

				case GridExportFormats.XLS:
					pTableView.ExportToXls( pPath );
					break;

				case GridExportFormats.XLSX:
					pTableView.ExportToXlsx( pPath );
					break;

				case GridExportFormats.XPS:
					pTableView.ExportToXps( pPath );
					break;

				case GridExportFormats.BMP:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Bmp ));
					break;

				case GridExportFormats.EMF:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Emf ));
					break;

				case GridExportFormats.CSV:
					// CSV passes a comma separator to the text exporter, while TXT below keeps the
					// default text options.
					pTableView.ExportToText( pPath, new DevExpress.XtraPrinting.TextExportOptions( ","));
					break;

				case GridExportFormats.TXT:
					pTableView.ExportToText( pPath );
					break;

				case GridExportFormats.GIF:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Gif ));
					break;

				case GridExportFormats.ICO:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Icon ));
					break;

				case GridExportFormats.JPEG:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Jpeg ));
					break;

				case GridExportFormats.PNG:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Png ));
					break;

				case GridExportFormats.TIFF:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Tiff ));
					break;

				case GridExportFormats.WMF:
					pTableView.ExportToImage( pPath, new DevExpress.XtraPrinting.ImageExportOptions( System.Drawing.Imaging.ImageFormat.Wmf ));
					break;
			}
		}

		private static void Print( GridControl pGridControl ) {
			var tableView = pGridControl.View as TableView;
			if( tableView == null ) {
				throw new NotSupportedException( string.Format( CultureInfo.InvariantCulture, "The view type '{0}' is not supported yet.", pGridControl.View.GetType().Name ));
			}
			tableView.PrintSelectedRowsOnly = pGridControl.SelectedItems.Count > 1;
			// The link is disposed in PrintCompleted rather than in a using block, because
			// PrintAsync returns before printing finishes.
			var link = new PrintableControlLink( tableView );
			link.PrintCompleted += (s, _) => (( PrintableControlLink )s ).Dispose();
			link.PrintAsync();
		}
	}
}
