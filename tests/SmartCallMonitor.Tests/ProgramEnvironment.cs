using System;
using System.IO;
using SmartCallMonitorApplication.Core;
using Xunit;

// The program keeps its settings in one folder per user, shared by all settings stores: the tests
// run one after another so that no test sees another's files.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// Prepares the process as the program's start-up does (App.InitializeJamComponents), with the
    /// user's application data folder redirected to a temp folder.
    /// </summary>
    internal static class ProgramEnvironment
    {
        #region Fields

        private static readonly object m_Lock = new object();
        private static string m_ApplicationDataPath;

        #endregion

        #region Methods

        /// <summary>
        /// Points the application data folder (read through Environment.GetFolderPath, which Mono
        /// takes from XDG_CONFIG_HOME) at a temp folder of this test run and names the product, as
        /// App does at start. Runs once a process.
        /// </summary>
        /// <returns>The redirected application data folder.</returns>
        public static string Prepare()
        {
            lock (m_Lock)
            {
                if (m_ApplicationDataPath == null)
                {
                    m_ApplicationDataPath = Path.Combine(Path.GetTempPath(), "SmartCallMonitor.Tests." + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(m_ApplicationDataPath);
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_ApplicationDataPath);
                    AppDomain.CurrentDomain.ProcessExit += (pSender, pArgs) => DeleteFolder(m_ApplicationDataPath);

                    global::JamUtilsCore.CoreObject.Product = ProductInfo.ProductName;
                }

                return m_ApplicationDataPath;
            }
        }

        /// <summary>
        /// A new empty temp folder for one test.
        /// </summary>
        public static string NewTempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "SmartCallMonitor.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Deletes a folder with its content; a folder that is gone already is fine.
        /// </summary>
        public static void DeleteFolder(string pPath)
        {
            try
            {
                if (Directory.Exists(pPath))
                {
                    Directory.Delete(pPath, true);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        #endregion
    }
}
