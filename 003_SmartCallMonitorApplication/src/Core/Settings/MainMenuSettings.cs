/*
 * Serializable set of four boolean flags named after menu areas, all defaulting to false and
 * raising no change notifications.
 */
using System;

namespace SmartCallMonitorApplication.Core.Settings
{
    [Serializable]
    public class MainMenuSettings
    {
        #region Properties

        public bool Journal { get; set; }
        public bool Contacts { get; set; }
        public bool CallSwitchboard { get; set; }
        public bool Statistics { get; set; }

        #endregion Properties
    }
}
