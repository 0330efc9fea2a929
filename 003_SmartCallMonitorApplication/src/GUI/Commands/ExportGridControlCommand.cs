/*
 * Exports the grid's table view to CSV, TXT, XLSX, HTML or PDF, picked by the command parameter,
 * through a save dialog that suggests a timestamped file name. The static start and finish events
 * surround each export that is actually written. The Picture column is left out of CSV, TXT and
 * XLSX output and included for HTML and PDF. For PDF, every column's print cell style is swapped
 * for an 8-point variant while the export runs, and a style is put back on each column afterwards.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Themes;
using DevExpress.XtraPrinting;
using Jam.DevExpressComponents.Commands;
using Jam.IO;
using Microsoft.Win32;

namespace SmartCallMonitorApplication.GUI.Commands
{
    public class ExportGridControlCommand : ICommand
    {
        /// <summary>
        /// Suggested file name, a sortable local timestamp with no colons, since colons are not
        /// allowed in Windows file names.
        /// </summary>
        private const string cDateFormatFileName = "yyyy-MM-dd_HH-mm-ss";

        /// <summary>
        /// Static, so listeners hear exports from every instance; the empty default delegate lets
        /// the events be raised without a null check.
        /// </summary>
        public static event Action ExportStartedEvent = delegate { };

        public static event Action<string> ExportFinishedEvent = delegate { };

        /// <summary>
        /// Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
        /// schedule.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public GridControl GridControl { get; set; }

        public ExportGridControlCommand(GridControl pGridControl)
        {
            GridControl = pGridControl;
        }

        public void Execute(object pParameter)
        {
            // The parameter must be a boxed GridExportFormats value; anything else makes this cast
            // throw.
            GridExportFormats exportFormat = (GridExportFormats)pParameter;

            // Only table views can be exported; any other view type makes the command do nothing.
            TableView tableView = GridControl.View as TableView;
            if (tableView == null)
            {
                return;
            }

            tableView.Grid.Columns["Picture"].AllowPrinting = false;

            switch (exportFormat)
            {
                case GridExportFormats.CSV:
                // TXT shares the CSV filter and exporter, so both produce the same CSV output.
                case GridExportFormats.TXT:
                    ExecuteExport(FileFilter.GetFilterString(FileFilters.Csv), path => tableView.ExportToCsv(path));
                    return;

                case GridExportFormats.XLSX:
                    ExecuteExport(FileFilter.GetFilterString(FileFilters.Xlsx), path => tableView.ExportToXlsx(path));
                    return;

                case GridExportFormats.HTML:
                    tableView.Grid.Columns["Picture"].AllowPrinting = true;
                    ExecuteExport(FileFilter.GetFilterString(FileFilters.Html), path => tableView.ExportToHtml(path));
                    return;

                case GridExportFormats.PDF:
                {
                    tableView.Grid.Columns["Picture"].AllowPrinting = true;

                    TableViewThemeKeyExtension themeKey = new TableViewThemeKeyExtension
                    {
                        ResourceKey = TableViewThemeKeys.DefaultPrintCellStyle
                    };
                    Style defaultPrintCellStyle = tableView.FindResource(themeKey) as Style;
                    PdfExportOptions pdfOptions = new PdfExportOptions { ConvertImagesToJpeg = true };

                    // Fits the columns to the page width for the PDF only; it is switched back off
                    // after the export.
                    tableView.PrintAutoWidth = true;

                    // Holds each column's own print style by index so it can be put back after the
                    // export.
                    Style[] originalPrintCellStyles = new Style[tableView.Grid.Columns.Count];
                    for (int i = 0; i < originalPrintCellStyles.Length; i++)
                    {
                        originalPrintCellStyles[i] = tableView.Grid.Columns[i].PrintCellStyle;

                        Style printCellStyle = new Style(typeof(TextEdit));
                        printCellStyle.Setters.Add(new Setter(Control.FontSizeProperty, 8d));
                        // Basing the new style on the column's style, or on the theme default when
                        // the column has none, changes only the font size.
                        printCellStyle.BasedOn = originalPrintCellStyles[i] ?? defaultPrintCellStyle;

                        tableView.Grid.Columns[i].PrintCellStyle = printCellStyle;
                    }

                    ExecuteExport(FileFilter.GetFilterString(FileFilters.Pdf), path => tableView.ExportToPdf(path, pdfOptions));

                    // Runs after the export, and also after a cancelled dialog, because
                    // ExecuteExport returns normally either way.
                    tableView.PrintAutoWidth = false;

                    for (int i = 0; i < originalPrintCellStyles.Length; i++)
                    {
                        // A column that had no style of its own gets the theme default style.
                        tableView.Grid.Columns[i].PrintCellStyle = originalPrintCellStyles[i] ?? defaultPrintCellStyle;
                    }
                    return;
                }

                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "'{0}' is not a valid argument!", exportFormat));
            }
        }

        private static void ExecuteExport(string pDialogFilter, Action<string> pAction)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = pDialogFilter,
                FileName = DateTime.Now.ToString(cDateFormatFileName, CultureInfo.InvariantCulture)
            };

            // ShowDialog returns a nullable bool; on cancel it returns false, so nothing is
            // written and neither event is raised.
            if (dialog.ShowDialog() == false)
            {
                return;
            }

            string fileName = dialog.FileName;
            // The export action runs synchronously between the two events, and listeners receive
            // the chosen path when it finishes.
            ExportStartedEvent();
            pAction(fileName);
            ExportFinishedEvent(fileName);
        }

        /// <summary>
        /// The command is always enabled; an unsupported format only fails inside Execute.
        /// </summary>
        public bool CanExecute(object pParameter)
        {
            return true;
        }
    }
}
