/*
 * Supplies file system locations for the application: the user's documents folder, a per-user
 * settings folder under the roaming application data folder, and the directory holding the running
 * assembly.
 */
using System.IO;
using System.Reflection;
using System;
using System.Windows;


namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class SettingsHelper
    {
        #region public properties

        public static string UserPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString(); }
        }

        /// <summary>
        /// Returns the settings path and creates it if not exists.
        /// </summary>
        public static string SettingsPath
        {
            get
            {
                string aSettingsPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JAM Software"), "SmartCallMonitor");

                // Every read creates the folder if it is missing, so callers can write into it
                // straight away.
                if (!Directory.Exists(aSettingsPath))
                {
                    Directory.CreateDirectory(aSettingsPath);
                }

                return aSettingsPath;
            }
        }

        public static string ExecutablePath
        {
            get
            {
                // CodeBase is a URI, so the directory part is turned back into a local path
                // through Uri.LocalPath.
                Uri aUri = new Uri(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
                return aUri.LocalPath;
            }
        }
        #endregion public properties
    }
}
