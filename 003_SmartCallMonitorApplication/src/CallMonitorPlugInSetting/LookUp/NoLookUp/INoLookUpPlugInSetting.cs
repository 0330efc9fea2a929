/*
 * Per-user rules that decide when no caller lookup takes place: a minimum number length with its
 * on-off switch, and a direction filter with its switch and three direction flags.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp
{
    using System.Configuration;
    using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;

    public interface INoLookUpPlugInSetting : ILookUpPlugInSettingBase
    {
        #region NoLookupPlugIn properties

        /// <summary>
        /// The enabled flag gates the int minimum length below; the length alone does nothing if
        /// the flag is false.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool NoLookUp_MinLengthEnabled { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        int NoLookUp_MinLengthOfNumber { get; set; }

        /// <summary>
        /// This flag turns on the direction filter; the three bools that follow choose incoming,
        /// both or outgoing.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool NoLookUp_DisableLookupDirection_Enabled { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool NoLookUp_IsIncoming { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool NoLookUp_IsBoth { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool NoLookUp_IsOutgoing { get; set; }

        #endregion
    }
}
