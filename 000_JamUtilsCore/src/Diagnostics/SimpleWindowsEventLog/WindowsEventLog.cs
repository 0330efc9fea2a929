using System;
using System.Diagnostics;
using Jam.JamUtilsCore;

namespace Jam.Diagnostics.SimpleWindowsEventLog
{
    /// <summary>
    /// The Windows event log the product writes to.
    /// </summary>
    public static class WindowsEventLog
    {
        /// <summary>
        /// Log used when the product's event source is not registered to another one.
        /// </summary>
        private const string cDefaultLog = "Application";

        /// <summary>
        /// Name of the log the product's event source (the product name) writes to; "Application" when it is not registered.
        /// </summary>
        public static string Log
        {
            get
            {
                try
                {
                    if (!String.IsNullOrEmpty(CoreObject.Product) && EventLog.SourceExists(CoreObject.Product))
                        return EventLog.LogNameFromSourceName(CoreObject.Product, ".");
                }
                catch (Exception lException) when (lException is System.Security.SecurityException || lException is InvalidOperationException || lException is ArgumentException || lException is PlatformNotSupportedException || lException is NotImplementedException)
                {
                }

                return cDefaultLog;
            }
        }
    }
}
