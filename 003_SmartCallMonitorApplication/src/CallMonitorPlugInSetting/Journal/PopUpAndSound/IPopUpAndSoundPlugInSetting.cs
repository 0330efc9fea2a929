/*
 * Per-user settings for call notifications: whether a pop-up shows and for how long, and two sound
 * switches for playing a system sound on incoming calls and muting it during calls.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound
{
    using System.Configuration;

    public interface IPopUpAndSoundPlugInSetting : IJournalPlugInSettingBase
    {
        //PopUpAndSoundPlugIn
        #region PopUpAndSoundPlugIn properties
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool PopUp_Enabled { get; set; }

        /// <summary>
        /// The showing interval is an int; it pairs with PopUp_Enabled, and its unit is not set
        /// here.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        int PopUp_ShowingInterval { get; set; }

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Sound_PlaySystemSoundOnIncomingCall_Enabled { get; set; }

        /// <summary>
        /// Muting is a separate flag from playing the sound above, so both can be true at once.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        bool Sound_MuteSystemSoundOnCalls_Enabled { get; set; }

        #endregion
    }
}
