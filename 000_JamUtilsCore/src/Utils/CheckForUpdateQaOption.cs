namespace Jam.Utils
{
    /// <summary>
    /// The modifier key held when an update check was started; picks the update channel.
    /// </summary>
    public enum CheckForUpdateQaOption
    {
        /// <summary>No modifier key: the released versions.</summary>
        NoSpecialKeyDown,

        /// <summary>Ctrl held.</summary>
        CtrlKeyDown,

        /// <summary>Alt held.</summary>
        AltKeyDown,

        /// <summary>Shift held.</summary>
        ShiftKeyDown
    }
}
