namespace SmartCallMonitorApplication.GUI.Commands
{
	using System;
	using System.Windows.Input;
	using Jam.DevExpressComponents.Commands;
	using Jam.IO;
	using Microsoft.Win32;

	/// <summary>
	/// Command to export chart control to other format. 用來將圖表控制項存檔至其他格式之命令。
	/// </summary>
	public class ExportChartControlCommand : ICommand
	{
		private const string cDateFormatFileName = "yyyy-MM-dd_HH-mm-ss";
		/// <summary>
		/// On export started occurred. 開始存檔所發生的事件。
		/// </summary>
		public static event Action ExportStartedEvent = delegate { };
		/// <summary>
		/// On export finished occurred. 存檔完成所發生的事件。
		/// </summary>
		public static event Action<String> ExportFinishedEvent = delegate { };

		/// <summary>
		/// Gets or sets the chart control. 取得或設定圖表控制項。
		/// </summary>
		/// <value>
		/// The chart control. 圖表控制項。
		/// </value>
		public DevExpress.Xpf.Charts.ChartControl ChartControl { get; set; }

		/// <summary>
		/// Notifies of that if should re-evaluate if the command can be executed. 通知是否應重新評估本命令是否可以執行。
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Re-query is delegated to WPF's CommandManager, which raises this on input changes
			// rather than on ChartControl changes.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportChartControlCommand"/> class.
		/// </summary>
		/// <param name="pChartControl">圖表控制項</param>
		public ExportChartControlCommand(DevExpress.Xpf.Charts.ChartControl pChartControl)
		{
			this.ChartControl = pChartControl;
		}

		/// <summary>
		/// Execute the command. 執行該命令。
		/// </summary>
		/// <param name="pParameter">Parameter of type ChartExportFormats</param>
		/// <exception cref="System.ArgumentException"></exception>
		public void Execute(Object pParameter)
		{
			// The cast runs before the null check, so a null or non-ChartExportFormats parameter
			// throws even when there is no chart.
			var ExportFormat = (ChartExportFormats)pParameter;
			if (this.ChartControl == null)
			{
				return;
			}
			switch (ExportFormat)
			{
				case ChartExportFormats.XLSX:
					ExecuteExport(Jam.IO.FileFilter.GetFilterString(FileFilters.Excel), path => this.ChartControl.ExportToXlsx(path));
					break;
				case ChartExportFormats.PDF:
					ExecuteExport(Jam.IO.FileFilter.GetFilterString(FileFilters.PDF), path => this.ChartControl.ExportToPdf(path));
					break;
				case ChartExportFormats.HTML:
					ExecuteExport(Jam.IO.FileFilter.GetFilterString(FileFilters.HTML), path => this.ChartControl.ExportToHtml(path));
					break;
				case ChartExportFormats.BMP:
					ExecuteExport(Jam.IO.FileFilter.GetFilterString(FileFilters.BMP), path => this.ChartControl.ExportToImage(path));
					break;
				// Any other enum value, including an undefined numeric one, is rejected.
				default:
					throw new ArgumentException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "'{0}' is not a valid argument!", ExportFormat));
			}
		}

		private static void ExecuteExport(String pDialogFilter, Action<String> pAction)
		{
			var Dialog = new SaveFileDialog();
			Dialog.Filter = pDialogFilter;
			// Default name is the local time when the dialog opens, with no extension. For
			// example, 3 March 2024 at 14:05:09 gives "2024-03-03_14-05-09", and the dialog's
			// filter supplies the type.
			Dialog.FileName = DateTime.Now.ToString(cDateFormatFileName, System.Globalization.CultureInfo.InvariantCulture);
			if (Dialog.ShowDialog() == true)
			{
				var FileName = Dialog.FileName;
				// Started is raised only after the user confirms a path. Cancelling the dialog
				// raises neither event.
				ExportStartedEvent();
				// If the export throws, ExportFinishedEvent is not raised, so listeners get a
				// start with no finish.
				pAction(FileName);
				ExportFinishedEvent(FileName);
			}
		}

		/// <summary>
		/// The command can be executed or not. 判斷指令是否可以執行。
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance can execute; otherwise, <c>false</c>. <c>true</c> 表示可以執行，<c>false</c> 表示否，則無作用。
		/// </value>
		public Boolean CanExecute(Object pParameter)
		{
			return true;
		}
	}
}
