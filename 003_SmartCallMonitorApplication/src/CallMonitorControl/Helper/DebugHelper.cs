/*
 * Static logger. WriteLine first hands its message and object to DebugWrite subscribers when
 * CurrentLogType has the Internal flag. Then, only while Active is true and the level passes
 * CurrentLogLevel, it writes timestamped lines to a file and, until DebugBuffer is first called,
 * to an in-memory buffer. Reading Active resets the log type and level to one of two fixed
 * presets, so the mode is really chosen through Active, StartTrace and StopTrace. Both events take
 * subscribers without locks, and the static constructor sets defaults and tries to open a CPU
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Jam.IO;
using System.IO;
using System.Resources;
using System.Windows;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public static class DebugHelper
    {
        #region Enumaretor

        /// <summary>
        /// Flag values combined with bitwise OR, where All (15) is Info|Warning|Error|Debug.
        /// </summary>
        [Flags]
        public enum LogLevel
        {
            None = 0,
            Info = 1,
            Warning = 2,
            Error = 4,
            Debug = 8,
            All = 15
        }

        /// <summary>
        /// Output targets: AllButEventLog (3) is Internal|File, AllButFile (5) is
        /// Internal|WindowsEventLog, and All (7) is all three.
        /// </summary>
        [Flags]
        public enum LogType
        {
            None = 0,
            Internal = 1,
            File = 2,
            WindowsEventLog = 4,
            AllButEventLog = 3,
            AllButFile = 5,
            All = 7
        }

        #endregion

        #region Fields

        private static LogLevel m_CurrentLogLevel;
        private static LogType m_CurrentLogType;
        private static EventHandler<DebugModeChangedEventArgs> m_DebugModeChanged;
        private static EventHandler<DebugHelperWriteEventArgs> m_DebugHelperWriteEvent;
        private static String m_DebugBuffer;
        /// <summary>
        /// True from the static constructor until the first DebugBuffer call. Nothing here sets it
        /// back, so after that call lines go only to the file.
        /// </summary>
        private static Boolean m_BufferNeeded;
        private static Boolean m_OnceApplyed;
        private static Boolean m_Active;

        #endregion

        #region Properties

        /// <summary>
        /// A value set here lasts only until Active is next read, because that getter overwrites
        /// both this and CurrentLogType.
        /// </summary>
        public static LogLevel CurrentLogLevel
        {
            get { return DebugHelper.m_CurrentLogLevel; }
            set { DebugHelper.m_CurrentLogLevel = value; }
        }

        public static LogType CurrentLogType
        {
            get { return DebugHelper.m_CurrentLogType; }
            set { DebugHelper.m_CurrentLogType = value; }
        }

        #endregion

        #region Events: DebugModeChanged

        /// <summary>
        /// Compare-and-swap loop: the combined delegate is stored only if the field still holds the
        /// delegate it was built from. Otherwise the loop rebuilds it from the newer value, so
        /// concurrent subscriptions are not lost. DebugWrite uses the same pattern.
        /// </summary>
        public static event EventHandler<DebugModeChangedEventArgs> DebugModeChanged
        {
            add
            {
                EventHandler<DebugModeChangedEventArgs> handler = m_DebugModeChanged;
                EventHandler<DebugModeChangedEventArgs> currentHandler;

                do
                {
                    currentHandler = handler;
                    EventHandler<DebugModeChangedEventArgs> combinedHandler = (EventHandler<DebugModeChangedEventArgs>)Delegate.Combine(currentHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_DebugModeChanged, combinedHandler, currentHandler);
                }
                while (handler != currentHandler);
            }
            remove
            {
                EventHandler<DebugModeChangedEventArgs> handler = m_DebugModeChanged;
                EventHandler<DebugModeChangedEventArgs> currentHandler;

                do
                {
                    currentHandler = handler;
                    EventHandler<DebugModeChangedEventArgs> combinedHandler = (EventHandler<DebugModeChangedEventArgs>)Delegate.Remove(currentHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_DebugModeChanged, combinedHandler, currentHandler);
                }
                while (handler != currentHandler);
            }
        }

        #endregion

        #region Events: DebugWrite

        public static event EventHandler<DebugHelperWriteEventArgs> DebugWrite
        {
            add
            {
                EventHandler<DebugHelperWriteEventArgs> handler = m_DebugHelperWriteEvent;
                EventHandler<DebugHelperWriteEventArgs> currentHandler;

                do
                {
                    currentHandler = handler;
                    EventHandler<DebugHelperWriteEventArgs> combinedHandler = (EventHandler<DebugHelperWriteEventArgs>)Delegate.Combine(currentHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_DebugHelperWriteEvent, combinedHandler, currentHandler);
                }
                while (handler != currentHandler);
            }
            remove
            {
                EventHandler<DebugHelperWriteEventArgs> handler = m_DebugHelperWriteEvent;
                EventHandler<DebugHelperWriteEventArgs> currentHandler;

                do
                {
                    currentHandler = handler;
                    EventHandler<DebugHelperWriteEventArgs> combinedHandler = (EventHandler<DebugHelperWriteEventArgs>)Delegate.Remove(currentHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_DebugHelperWriteEvent, combinedHandler, currentHandler);
                }
                while (handler != currentHandler);
            }
        }

        #endregion

        /// <summary>
        /// Returns everything buffered so far, clears it and stops buffering, so a second call
        /// returns an empty string.
        /// </summary>
        public static String DebugBuffer()
        {
            String buffer = m_DebugBuffer;
            m_DebugBuffer = String.Empty;
            m_BufferNeeded = false;
            return buffer;
        }

        /// <summary>
        /// Calls are dropped from code compiled without DEBUG. The first call sets m_Active
        /// directly, without raising DebugModeChanged, and once m_OnceApplyed is set later calls
        /// change nothing.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ConditionalDebug()
        {
            if (!m_OnceApplyed)
            {
                m_Active = true;
            }

            m_OnceApplyed = true;
        }
    
        public static Boolean Active
        {
            // Side effect: true selects AllButEventLog with level All, and false selects Internal
            // with Info. Every read, including the one in WriteLine, discards other values put on
            // those properties.
            get
            {
                if (m_Active)
                {
                    CurrentLogType = LogType.AllButEventLog;
                    CurrentLogLevel = LogLevel.All;
                }
                else
                {
                    CurrentLogType = LogType.Internal;
                    CurrentLogLevel = LogLevel.Info;
                }

                return m_Active;
            }
            set
            {
                // Fires on every assignment, even an unchanged value, with a null sender since the
                // class is static.
                m_Active = value;

                if (m_DebugModeChanged != null)
                {
                    m_DebugModeChanged(null, new DebugModeChangedEventArgs(value));
                }
            }
        }

        public static String FileName
        {
            get { return Path.Combine(SettingsHelper.SettingsPath, "SmartCallMonitor_"); }
        }

        public static void StartTrace()
        {
            CurrentLogType = LogType.AllButEventLog;
            CurrentLogLevel = LogLevel.All;
            Active = true;
        }

        public static void StopTrace()
        {
            CurrentLogType = LogType.Internal;
            CurrentLogLevel = LogLevel.Info;
            Active = false;
        }

        public static void WriteLine(object pE)
        {
            WriteLine(pE, DebugHelper.LogLevel.Info);
        }

        public static void WriteLine(object pE, LogLevel pLevel)
        {
            WriteLine(pE, string.Empty, pLevel);
        }

        /// <summary>
        /// Returns the total processor time as text such as "12.5%", or an empty string when the
        /// counter is missing or reading it throws. The first reading of a rate counter like this
        /// one is 0.
        /// </summary>
        public static String GetCurrentCpuUsage()
        {
            if (cPerf == null)
            {
                return String.Empty;
            }

            try
            {
                return cPerf.NextValue() + "%";
            }
            catch (Exception)
            {

            }

            return String.Empty;
        }

        /// <summary>
        /// A null or empty pMsg and a null pE are each skipped, so a call with both gives no
        /// output.
        /// </summary>
        public static void WriteLine(object pE, String pMsg, DebugHelper.LogLevel pLevel)
        {

            //
            // Pruefen, ob Trace aktiv
            //
            if ((CurrentLogType & LogType.Internal) == LogType.Internal)
            {
                // This reads CurrentLogType before Active is read below. Message and object go out
                // as two separate events; the object goes out as its ToString with Error set to
                // true.
                if (m_DebugHelperWriteEvent != null)
                {
                    if (!String.IsNullOrEmpty(pMsg))
                    {
                        m_DebugHelperWriteEvent(null, new DebugHelperWriteEventArgs(pMsg, false, pLevel));
                    }

                    if (pE != null)
                    {
                        m_DebugHelperWriteEvent(null, new DebugHelperWriteEventArgs(pE.ToString(), true, pLevel));
                    }
                }
            }

            // Reading Active here also resets CurrentLogType and CurrentLogLevel before the checks
            // below.
            if (!Active)
            {
                return;
            }

            //
            // pruefen, ob der eingestellte Level den write Level implziert
            //
            if ((pLevel & CurrentLogLevel) == 0)
            {
                // Example: Warning (2) & All (15) gives 2 and continues, while a pLevel of None
                // (0) always stops here. With Active true the level is All, so only None is
                // filtered.
                return;
            }

            if ((CurrentLogType & LogType.File) == LogType.File)
            {
                // Any exception while building or writing the lines is caught and discarded, so a
                // failed write does not reach the caller.
                try
                {
                    if (!String.IsNullOrEmpty(pMsg))
                    {
                        if (m_BufferNeeded)
                        {
                            m_DebugBuffer = m_DebugBuffer + DateTime.Now + ":" + pMsg + Environment.NewLine;
                        }

                        // Each part becomes one line of the form time:text, with the timestamp in
                        // the current culture's default format.
                        Jam.IO.Files.SaveToTxtFile(DateTime.Now.ToString() + ":" + pMsg + Environment.NewLine, FileName, false, true);
                    }

                    if (pE != null)
                    {
                        if (m_BufferNeeded)
                        {
                            m_DebugBuffer = m_DebugBuffer + DateTime.Now + ":" + pE + Environment.NewLine;
                        }

                        Jam.IO.Files.SaveToTxtFile(DateTime.Now.ToString() + ":" + pE + Environment.NewLine, FileName, false, true);
                    }

                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// In builds without DEBUG the call and its argument are removed, so nothing is thrown.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ThrowException(Exception pEx)
        {
            throw pEx;
        }

        [Conditional("DEBUG")]
        private static void InitDebug()
        {
            m_Debuging = true;
        }

        #region AssemblyHelper

        /// <summary>
        /// Logs the unresolved name at Info and returns null, which tells the runtime that this
        /// handler could not supply the assembly.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(Object pSender, ResolveEventArgs pArgs)
        {
            WriteLine("Could not resolve: " + pArgs.Name);
            return null;
        }

        #endregion

        private static readonly String cFileName;
        private static Boolean m_Debuging;

        #region System Helper

        /// <summary>
        /// True only for NT version 6.1: 6.1 gives true, 6.0 or 6.2 gives false, judged by the
        /// version Environment.OSVersion reports.
        /// </summary>
        public static Boolean OperatingSystemIsW7()
        {
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            Version osMajorMinor = osInfo.Version;

            if (osInfo.Platform == System.PlatformID.Win32NT)
            {
                if (osMajorMinor.Major == 6)
                {
                    if (osMajorMinor.Minor == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True for any NT major version of 6 or higher, such as 6.0 or 10.0; 5.1 gives false.
        /// </summary>
        public static Boolean OperatingSystemIsMinWinVista()
        {
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            Version osMajorMinor = osInfo.Version;

            if (osInfo.Platform == System.PlatformID.Win32NT)
            {
                if (osMajorMinor.Major >= 6)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        private static readonly PerformanceCounter cPerf;

        /// <summary>
        /// Defaults: full level, Internal and File output, and buffering on. m_Active stays false,
        /// so the first read of Active switches to Internal/Info. If the counter cannot be created,
        /// cPerf stays null, which GetCurrentCpuUsage handles.
        /// </summary>
        static DebugHelper()
        {
            m_CurrentLogLevel = LogLevel.All;
            m_CurrentLogType = LogType.AllButEventLog;
            m_DebugBuffer = String.Empty;
            m_BufferNeeded = true;
            m_OnceApplyed = false;
            cFileName = String.Empty;
            m_Debuging = false;
            try
            {
                cPerf = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            }
            catch (Exception)
            {
                cPerf = null;
            }
        }
    }
}
