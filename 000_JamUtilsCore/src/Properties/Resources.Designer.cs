namespace Jam.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The core's localized texts (Properties/Resources.resx).
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The resource manager of the texts.
        /// </summary>
        private static ResourceManager m_ResourceManager;

        /// <summary>
        /// The resource manager of the texts.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (m_ResourceManager == null)
                    m_ResourceManager = new ResourceManager("Jam.Properties.Resources", typeof(Resources).Assembly);

                return m_ResourceManager;
            }
        }

        /// <summary>
        /// The culture of the texts; the current UI culture when null.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// "The browser could not be opened. The address was copied to the clipboard."
        /// </summary>
        public static string AboutDialog_OpenBrowserError
        {
            get { return ResourceManager.GetString("AboutDialog_OpenBrowserError", Culture); }
        }

        /// <summary>
        /// "The mail program could not be opened. The address was copied to the clipboard."
        /// </summary>
        public static string AboutDialog_OpenMailClientError
        {
            get { return ResourceManager.GetString("AboutDialog_OpenMailClientError", Culture); }
        }

        /// <summary>
        /// "Are you sure that you want to clear the complete event log?"
        /// </summary>
        public static string EventLogViewModel_ClearEventLogCommand_Are_you_sure_that_you_want_to_clear_the_complete_event_log_
        {
            get { return ResourceManager.GetString("EventLogViewModel_ClearEventLogCommand_Are_you_sure_that_you_want_to_clear_the_complete_event_log_", Culture); }
        }

        /// <summary>
        /// "Clear the event log"
        /// </summary>
        public static string EventLogViewModel_ClearEventLogCommand_Clear_the_event_log_
        {
            get { return ResourceManager.GetString("EventLogViewModel_ClearEventLogCommand_Clear_the_event_log_", Culture); }
        }
    }
}
