/*
 * Serializable holder for export dialog preferences.
 */
using System;

namespace SmartCallMonitorApplication.Core.Settings
{
    [Serializable]
    public class ExportDialogSettings
    {
        #region Properties

        public bool ShowSettingsDialog { get; set; }
        public ExportDialogActions ExportActionName { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// A fresh instance shows the settings dialog and has no preselected export action.
        /// </summary>
        public ExportDialogSettings()
        {
            ShowSettingsDialog = true;
            ExportActionName = ExportDialogActions.None;
        }

        #endregion Constructors
    }
}
