namespace SmartCallMonitorApplication.Core.Settings
{
    /// <summary>
    /// Types of the settings.
    /// </summary>
    public enum SettingsType
    {
        /// <summary>
        /// All settings about the actions.
        /// </summary>
        Action, 

        /// <summary>
        /// All settings about the general topics.
        /// </summary>
        General, 

        /// <summary>
        /// All settings about the journaling topics.
        /// </summary>
        Journal, 

        /// <summary>
        /// All settings about the look-ups.
        /// </summary>
        Lookup, 

        /// <summary>
        /// All settings about the missed calls.
        /// </summary>
        Missed
    }
}
