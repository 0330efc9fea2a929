/*
 * Per-user settings for the TAPI monitor, grouped into phone prefixes, restart-timer and line-init
 * options, call-direction choices, and the TAPI lines to use. The prefixes are strings, the timer
 * and sleep values are numbers paired with bool switches, and the line choices use the
 * TapiLineAdapter and TapiLineAdapterList types from CallMonitorControl. Every member is marked
 * UserScopedSetting.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI
{
    using System.Configuration;
    using CallMonitorControl;

    public interface ITapiMonitorPlugInSetting : IGeneralPlugInSettingBase
    {
        //Base plugin properties

        #region Base plugin properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string Common_PhonePrefix { get; set; }

        /// <summary>
        /// A separate prefix string for outgoing calls, kept apart from the general prefix above.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string Common_PhonePrefix_ForOutgoingCalls { get; set; }

        // TAPIMonitorPlugIn
        #region TAPIMonitorPlugIn properties

        #region Main plugin settings

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Main_RestartTimer_Enabled { get; set; }

        /// <summary>
        /// The interval is paired with the Enabled flag above; this interface does not fix its unit
        /// or range.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        int Main_RestartTimer_Interval { get; set; }

        /// <summary>
        /// This switch pairs with TAPI_SleepOnLineInit below, which holds the sleep value as a
        /// decimal.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Main_SleepOnLineInit_Enabled { get; set; }

        #endregion

        #region TAPI settings

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        decimal TAPI_SleepOnLineInit { get; set; }

        /// <summary>
        /// Incoming, outgoing and both are three separate bools, and nothing in this interface
        /// keeps them mutually exclusive.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool TAPI_IsIncoming_Selected { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool TAPI_IsOutgoing_Selected { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool TAPI_IsBoth_Selected { get; set; }

        /// <summary>
        /// The length is an int used to tell internal numbers apart; its valid range is not set
        /// here.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        int TapiInternalNumbersLength { get; set; }

        #endregion

        /// <summary>
        /// One adapter is chosen for outgoing calls, while the member below holds the list of all
        /// available lines.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        TapiLineAdapter TAPI_LineForOutgoingCalls { get; set; }

        /// <summary>
        /// Stored as a list type, so the whole set of lines is saved as one per-user setting.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        TapiLineAdapterList TAPI_AvailableTapiLines { get; set; }
        #endregion

        #endregion
    }
}
