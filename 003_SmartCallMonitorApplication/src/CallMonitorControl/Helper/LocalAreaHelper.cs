/*
 * Loads per-country tables of local area codes and names from semicolon-separated files in the
 * Data folder beside the executable, then answers lookups against them. Init, or
 * LoadLocalAreaInfoFromFiles directly, must run once before any lookup; until then every query
 * returns null. All tables live in one static dictionary keyed by the uppercased file name before
 * its first dot, shared by every caller and never cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.Core.Helper;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class LocalAreaHelper
    {
        /// <summary>
        /// Keys are compared case-sensitively, so callers must pass the uppercased file prefix, for
        /// example "DE" for de.scmdata.
        /// </summary>
        private static readonly Dictionary<String, LocalAreaInfoList> cLocalAreaInfoListByCountry = new Dictionary<string, LocalAreaInfoList>();
        
        public static void Init()
        {
            // Load AreaCode Data
            LoadLocalAreaInfoFromFiles();
        }

        /// <summary>
        /// Gets the local area info.
        /// </summary>
        public static LocalAreaInfo GetLocalAreaInfo(String pNumber, String pCountryCode)
        {
            if (cLocalAreaInfoListByCountry.ContainsKey(pCountryCode) == false)
                return null;

            LocalAreaInfoList aAreaInfoList = cLocalAreaInfoListByCountry[pCountryCode];

            // Entries are scanned in file order and the first code that prefixes the number wins,
            // so a shorter code listed before a longer one shadows it.
            foreach (LocalAreaInfo aInfo in aAreaInfoList)
            {
                if (pNumber.StartsWith(aInfo.LocalAreaCode) == true)
                {
                    return aInfo;
                }
            }
            return null;
        }

        public static string GetLocalAreaNameByLocalAreaCode(string pLocalAreaCode, string pCountryCode)
        {
            if (cLocalAreaInfoListByCountry.ContainsKey(pCountryCode) == false)
                return null;

            LocalAreaInfoList aAreaInfoList = cLocalAreaInfoListByCountry[pCountryCode];

            foreach (LocalAreaInfo aInfo in aAreaInfoList)
            {
                if (pLocalAreaCode == aInfo.LocalAreaCode)
                {
                    return aInfo.Name;
                }
            }
            // Null means the country has no table, while an empty string means the table lacks
            // this code.
            return string.Empty;
        }

        #region Load functions
        /// <summary>
        /// Loads the local area info from files.
        /// </summary>
        public static void LoadLocalAreaInfoFromFiles()
        {
            try
            {
                DirectoryInfo aExePathDirInfo = new DirectoryInfo(Path.Combine(SettingsHelper.ExecutablePath, "Data"));

                // A missing Data folder is logged and leaves the dictionary empty; other IO errors
                // propagate to the caller.
                FileInfo[] aCSVFiles = aExePathDirInfo.GetFiles("*.scmdata");

                for (int aCSVFileIndex = 0; aCSVFileIndex < aCSVFiles.Length; aCSVFileIndex++)
                {
                    LoadFromCSVFile(aCSVFiles[aCSVFileIndex]);
                }
            }
            catch (DirectoryNotFoundException e)
            {
                DebugHelper.WriteLine(e);
            }
        }

        /// <summary>
        /// Loads from CSV file.
        /// </summary>
        /// <param name="pFile">The p file.</param>
        private static void LoadFromCSVFile(FileInfo pFile)
        {
            LocalAreaInfoList aList = new LocalAreaInfoList();
            try
            {
                String aCurrentLine;
                using (StreamReader aReader = new StreamReader(pFile.FullName, Encoding.Default))
                {
                    String aLastName = String.Empty;

                    while ((aCurrentLine = aReader.ReadLine()) != null)
                    {
                        String[] aSplitedInfo = aCurrentLine.Split(';');
                        // Only the first of consecutive lines sharing a code is kept; the same
                        // code on non-adjacent lines is added again.
                        if (aLastName != aSplitedInfo[0])
                        {
                            aLastName = aSplitedInfo[0];

                            aList.Add(new LocalAreaInfo(aSplitedInfo[0], aSplitedInfo[1]));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A read or parse error, such as a line without a semicolon, stops this file, but
                // the entries read so far are still stored below.
                DebugHelper.WriteLine(e.Message);
            }

            // Add throws if the key already exists, so loading twice or two files with the same
            // prefix fails here.
            cLocalAreaInfoListByCountry.Add(pFile.Name.Substring(0, pFile.Name.IndexOf('.')).ToUpper(), aList);
        }

        #endregion

    }
}
