namespace SmartCallMonitorApplication.Core.Manager
{
    using System.Windows;
    using System.Windows.Input;
    using DevExpress.Xpf.Grid;
    using Jam.DevExpressComponents.Commands;

    /// <summary>
    /// Holds the commands that fit the column widths of the journal grid and of the contact grid
    /// to their content. The views name their grid through the attached properties below.
    /// </summary>
    public static class BestFitManager
    {
        #region Attached properties

        /// <summary>
        /// Marks the journal's <see cref="GridControl"/>; it is then fitted by
        /// <see cref="BestFitJournalGridControlCommand"/>.
        /// </summary>
        public static readonly DependencyProperty IsJournalGridControlProperty = DependencyProperty.RegisterAttached(
            "IsJournalGridControl", typeof(bool), typeof(BestFitManager), new PropertyMetadata(false, OnIsJournalGridControlChanged));

        /// <summary>
        /// Marks the contact list's <see cref="GridControl"/>; it is then fitted by
        /// <see cref="BestFitContactsGridControlCommand"/>.
        /// </summary>
        public static readonly DependencyProperty IsContactsGridControlProperty = DependencyProperty.RegisterAttached(
            "IsContactsGridControl", typeof(bool), typeof(BestFitManager), new PropertyMetadata(false, OnIsContactsGridControlChanged));

        #endregion

        #region Constructor

        /// <summary>
        /// Starts with commands that have no grid yet and do nothing.
        /// </summary>
        static BestFitManager()
        {
            BestFitJournalGridControlCommand = new BestFitGridControlCommand(null);
            BestFitContactsGridControlCommand = new BestFitGridControlCommand(null);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the command that fits the journal grid's columns.
        /// </summary>
        public static ICommand BestFitJournalGridControlCommand { get; private set; }

        /// <summary>
        /// Gets the command that fits the contact grid's columns.
        /// </summary>
        public static ICommand BestFitContactsGridControlCommand { get; private set; }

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

        #endregion

        #region Private methods

        /// <summary>
        /// Points the journal best-fit command at the marked grid.
        /// </summary>
        private static void OnIsJournalGridControlChanged(DependencyObject pElement, DependencyPropertyChangedEventArgs pArgs)
        {
            if ((bool)pArgs.NewValue && pElement is GridControl)
            {
                ((BestFitGridControlCommand)BestFitJournalGridControlCommand).GridControl = (GridControl)pElement;
            }
        }

        /// <summary>
        /// Points the contact best-fit command at the marked grid.
        /// </summary>
        private static void OnIsContactsGridControlChanged(DependencyObject pElement, DependencyPropertyChangedEventArgs pArgs)
        {
            if ((bool)pArgs.NewValue && pElement is GridControl)
            {
                ((BestFitGridControlCommand)BestFitContactsGridControlCommand).GridControl = (GridControl)pElement;
            }
        }

        #endregion
    }
}
