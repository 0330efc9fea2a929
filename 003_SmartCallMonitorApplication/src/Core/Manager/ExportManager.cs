namespace SmartCallMonitorApplication.Core.Manager
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using DevExpress.Xpf.Charts;
    using DevExpress.Xpf.Grid;
    using Jam.UI.Commands;
    using SmartCallMonitorApplication.GUI.PopUp;
    using SmartCallMonitorApplication.Core.Settings;
    using SmartCallMonitorApplication.Properties;
    using ExportChartCommand = SmartCallMonitorApplication.GUI.Commands.ExportChartControlCommand;
    using ExportGridCommand = SmartCallMonitorApplication.GUI.Commands.ExportGridControlCommand;

    /// <summary>
    /// Holds the export commands of the journal grid, the contact grid and the statistics chart.
    /// The views name their grid or chart through the attached properties below; after an export
    /// the export task dialog is shown, or the action remembered in the export dialog settings is
    /// run. Each command runs only while the edition offers its export (<see cref="VersionManager"/>);
    /// otherwise the buttons and menu items bound to it are disabled.
    /// </summary>
    public static class ExportManager
    {
        #region Attached properties

        /// <summary>
        /// Marks the journal's <see cref="GridControl"/>; it is then exported by
        /// <see cref="ExportJournalGridControlCommand"/>.
        /// </summary>
        public static readonly DependencyProperty IsJournalGridControlProperty = DependencyProperty.RegisterAttached(
            "IsJournalGridControl", typeof(bool), typeof(ExportManager), new PropertyMetadata(false, OnIsJournalGridControlChanged));

        /// <summary>
        /// Marks the contact list's <see cref="GridControl"/>; it is then exported by
        /// <see cref="ExportContactsGridControlCommand"/>.
        /// </summary>
        public static readonly DependencyProperty IsContactsGridControlProperty = DependencyProperty.RegisterAttached(
            "IsContactsGridControl", typeof(bool), typeof(ExportManager), new PropertyMetadata(false, OnIsContactsGridControlChanged));

        /// <summary>
        /// Marks the statistics <see cref="ChartControl"/>; it is then exported by
        /// <see cref="ExportChartControlCommand"/>.
        /// </summary>
        public static readonly DependencyProperty IsStatisticsChartControlProperty = DependencyProperty.RegisterAttached(
            "IsStatisticsChartControl", typeof(bool), typeof(ExportManager), new PropertyMetadata(false, OnIsStatisticsChartControlChanged));

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to the end of every grid and chart export.
        /// </summary>
        static ExportManager()
        {
            ExportGridCommand.ExportFinishedEvent += OnExportFinished;
            ExportChartCommand.ExportFinishedEvent += OnExportFinished;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the command that exports the journal grid (parameter: a GridExportFormats value).
        /// </summary>
        public static ICommand ExportJournalGridControlCommand { get; private set; }

        /// <summary>
        /// Gets the command that exports the contact grid (parameter: a GridExportFormats value).
        /// </summary>
        public static ICommand ExportContactsGridControlCommand { get; private set; }

        /// <summary>
        /// Gets the command that exports the statistics chart (parameter: a ChartExportFormats value).
        /// </summary>
        public static ICommand ExportChartControlCommand { get; private set; }

        #endregion

        #region Attached property accessors

        /// <summary>
        /// Gets whether the element is the journal grid.
        /// </summary>
        /// <param name="pElement">The grid.</param>
        /// <returns>true for the journal grid.</returns>
        public static bool GetIsJournalGridControl(DependencyObject pElement)
        {
            return (bool)pElement.GetValue(IsJournalGridControlProperty);
        }

        /// <summary>
        /// Sets whether the element is the journal grid.
        /// </summary>
        /// <param name="pElement">The grid.</param>
        /// <param name="pValue">true for the journal grid.</param>
        public static void SetIsJournalGridControl(DependencyObject pElement, bool pValue)
        {
            pElement.SetValue(IsJournalGridControlProperty, pValue);
        }

        /// <summary>
        /// Gets whether the element is the contact grid.
        /// </summary>
        /// <param name="pElement">The grid.</param>
        /// <returns>true for the contact grid.</returns>
        public static bool GetIsContactsGridControl(DependencyObject pElement)
        {
            return (bool)pElement.GetValue(IsContactsGridControlProperty);
        }

        /// <summary>
        /// Sets whether the element is the contact grid.
        /// </summary>
        /// <param name="pElement">The grid.</param>
        /// <param name="pValue">true for the contact grid.</param>
        public static void SetIsContactsGridControl(DependencyObject pElement, bool pValue)
        {
            pElement.SetValue(IsContactsGridControlProperty, pValue);
        }

        /// <summary>
        /// Gets whether the element is the statistics chart.
        /// </summary>
        /// <param name="pElement">The chart.</param>
        /// <returns>true for the statistics chart.</returns>
        public static bool GetIsStatisticsChartControl(DependencyObject pElement)
        {
            return (bool)pElement.GetValue(IsStatisticsChartControlProperty);
        }

        /// <summary>
        /// Sets whether the element is the statistics chart.
        /// </summary>
        /// <param name="pElement">The chart.</param>
        /// <param name="pValue">true for the statistics chart.</param>
        public static void SetIsStatisticsChartControl(DependencyObject pElement, bool pValue)
        {
            pElement.SetValue(IsStatisticsChartControlProperty, pValue);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates the journal export command for the marked grid.
        /// </summary>
        private static void OnIsJournalGridControlChanged(DependencyObject pElement, DependencyPropertyChangedEventArgs pArgs)
        {
            if ((bool)pArgs.NewValue && pElement is GridControl)
            {
                ExportJournalGridControlCommand = OfferedOnlyWhile(() => VersionManager.IsJournalExportAvailable, new ExportGridCommand((GridControl)pElement));
            }
        }

        /// <summary>
        /// Creates the contact export command for the marked grid.
        /// </summary>
        private static void OnIsContactsGridControlChanged(DependencyObject pElement, DependencyPropertyChangedEventArgs pArgs)
        {
            if ((bool)pArgs.NewValue && pElement is GridControl)
            {
                ExportContactsGridControlCommand = OfferedOnlyWhile(() => VersionManager.IsContactsExportAvailable, new ExportGridCommand((GridControl)pElement));
            }
        }

        /// <summary>
        /// Creates the chart export command for the marked chart.
        /// </summary>
        private static void OnIsStatisticsChartControlChanged(DependencyObject pElement, DependencyPropertyChangedEventArgs pArgs)
        {
            if ((bool)pArgs.NewValue && pElement is ChartControl)
            {
                ExportChartControlCommand = OfferedOnlyWhile(() => VersionManager.IsStatisticsAvailable, new ExportChartCommand((ChartControl)pElement));
            }
        }

        /// <summary>
        /// Wraps an export command so that it can run only while the edition's flag is set.
        /// </summary>
        /// <param name="pIsAvailable">Reads the edition's flag of the export.</param>
        /// <param name="pCommand">The export command.</param>
        /// <returns>The command the views bind.</returns>
        private static ICommand OfferedOnlyWhile(Func<bool> pIsAvailable, ICommand pCommand)
        {
            return new DelegateCommand(pParameter => pCommand.Execute(pParameter), pParameter => pIsAvailable() && pCommand.CanExecute(pParameter));
        }

        /// <summary>
        /// Shows the export task dialog for the written file when the settings ask for it;
        /// otherwise runs the action chosen there before (open the file or its folder), if any.
        /// </summary>
        /// <param name="pFilePath">The exported file.</param>
        private static void OnExportFinished(string pFilePath)
        {
            TaskDialogViewModel viewModel = new TaskDialogViewModel { FilePath = pFilePath };

            if (Settings.Default.ExportDialogSettings.ShowSettingsDialog)
            {
                TaskDialogView dialog = new TaskDialogView { DataContext = viewModel, Owner = Application.Current.MainWindow };
                dialog.ShowDialog();
                return;
            }

            switch (Settings.Default.ExportDialogSettings.ExportActionName)
            {
                case ExportDialogActions.FirstAction:
                    viewModel.FirstButtonAction();
                    break;

                case ExportDialogActions.SecondAction:
                    viewModel.SecondButtonAction();
                    break;
            }
        }

        #endregion
    }
}
