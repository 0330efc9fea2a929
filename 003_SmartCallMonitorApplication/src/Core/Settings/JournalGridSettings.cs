using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jam.Observables;
using SmartCallMonitorApplication.GUI.MainWindow.Misc;

namespace SmartCallMonitorApplication.Core.Settings
{
    /// <summary>
    /// Saved state of the journal grid: columns, filter, group state, search panel and layout.
    /// Every browsable property is a grid column.
    /// </summary>
    [Serializable]
    public class JournalGridSettings : ObservableObject
    {
        #region Fields

        private readonly List<string> m_ColumnHeaderNames = new List<string>();

        #endregion

        #region Grid settings

        /// <summary>
        /// Names of the grid's columns, filled on the first start from the column properties
        /// below.
        /// </summary>
        public List<string> ColumnHeaderNames
        {
            get { return m_ColumnHeaderNames; }
        }

        /// <summary>
        /// The filter applied to the grid.
        /// </summary>
        [Browsable(false)]
        public string FilterString { get; set; }

        /// <summary>
        /// Whether the columns are fitted to the window width.
        /// </summary>
        [Browsable(false)]
        public bool AdaptToWindow { get; set; }

        /// <summary>
        /// The expanded state of the grid's groups.
        /// </summary>
        [Browsable(false)]
        public List<GridControlGroupInfo> GroupInfoList { get; set; }

        /// <summary>
        /// Whether the search panel of the grid is shown.
        /// </summary>
        [Browsable(false)]
        public bool IsSearchpanelVisible { get; set; }

        /// <summary>
        /// The saved layout of the journal grid (XML).
        /// </summary>
        [Browsable(false)]
        public string JournalGridLayout { get; set; }

        #endregion

        #region Columns

        /// <summary>
        /// Column TimeData; its name becomes a column header name on the first start.
        /// </summary>
        public bool TimeData { get; set; }

        /// <summary>
        /// Column Id; its name becomes a column header name on the first start.
        /// </summary>
        public bool Id { get; set; }

        /// <summary>
        /// Column FullName; its name becomes a column header name on the first start.
        /// </summary>
        public bool FullName { get; set; }

        /// <summary>
        /// Column FirstName; its name becomes a column header name on the first start.
        /// </summary>
        public bool FirstName { get; set; }

        /// <summary>
        /// Column LastName; its name becomes a column header name on the first start.
        /// </summary>
        public bool LastName { get; set; }

        /// <summary>
        /// Column Picture; its name becomes a column header name on the first start.
        /// </summary>
        public bool Picture { get; set; }

        /// <summary>
        /// Column Addresses; its name becomes a column header name on the first start.
        /// </summary>
        public bool Addresses { get; set; }

        /// <summary>
        /// Column CallDuration; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallDuration { get; set; }

        /// <summary>
        /// Column CalledNumber; its name becomes a column header name on the first start.
        /// </summary>
        public bool CalledNumber { get; set; }

        /// <summary>
        /// Column RedirectingNumber; its name becomes a column header name on the first start.
        /// </summary>
        public bool RedirectingNumber { get; set; }

        /// <summary>
        /// Column CallEndTime; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallEndTime { get; set; }

        /// <summary>
        /// Column CallInfo; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallInfo { get; set; }

        /// <summary>
        /// Column CallingLine; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallingLine { get; set; }

        /// <summary>
        /// Column CallLineName; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallLineName { get; set; }

        /// <summary>
        /// Column CallStartTime; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallStartTime { get; set; }

        /// <summary>
        /// Column CallStatus; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallStatus { get; set; }

        /// <summary>
        /// Column CallType; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallType { get; set; }

        /// <summary>
        /// Column CallDirection; its name becomes a column header name on the first start.
        /// </summary>
        public bool CallDirection { get; set; }

        /// <summary>
        /// Column CompanyName; its name becomes a column header name on the first start.
        /// </summary>
        public bool CompanyName { get; set; }

        /// <summary>
        /// Column Contact; its name becomes a column header name on the first start.
        /// </summary>
        public bool Contact { get; set; }

        /// <summary>
        /// Column EmailAddresses; its name becomes a column header name on the first start.
        /// </summary>
        public bool EmailAddresses { get; set; }

        /// <summary>
        /// Column LookedUpBy; its name becomes a column header name on the first start.
        /// </summary>
        public bool LookedUpBy { get; set; }

        /// <summary>
        /// Column Notes; its name becomes a column header name on the first start.
        /// </summary>
        public bool Notes { get; set; }

        /// <summary>
        /// Column PhoneNumbers; its name becomes a column header name on the first start.
        /// </summary>
        public bool PhoneNumbers { get; set; }

        /// <summary>
        /// Column PrimaryAddress; its name becomes a column header name on the first start.
        /// </summary>
        public bool PrimaryAddress { get; set; }

        /// <summary>
        /// Column Country; its name becomes a column header name on the first start.
        /// </summary>
        public bool Country { get; set; }

        /// <summary>
        /// Column PrimaryEmailAddress; its name becomes a column header name on the first start.
        /// </summary>
        public bool PrimaryEmailAddress { get; set; }

        /// <summary>
        /// Column PrimaryPhoneNumber; its name becomes a column header name on the first start.
        /// </summary>
        public bool PrimaryPhoneNumber { get; set; }

        /// <summary>
        /// Column TimeOfCall; its name becomes a column header name on the first start.
        /// </summary>
        public bool TimeOfCall { get; set; }

        #endregion
    }
}
