namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts
{
    using System.Configuration;

    /// <summary>
    /// Settings for looking callers up in Google contacts through GData.
    /// </summary>
    public interface IGoogleContactsPlugInSetting : ILookUpPlugInSettingBase
    {
        #region CallerLookUp_GoogleAccount and some other Properties

        /// <summary>
        /// Authorisation parameters are stored per user together with the access flag below.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        GoogleAuthParameters GoogleParameters { get; set; }

        /// <summary>
        /// It is necessary that the access is authorized
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool IsAccessAuthorized { get; set; }

        /// <summary>
        /// It is necessary to download the contacts
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool ImportContactsToInternal { get; set; }

        #endregion
    }
}
