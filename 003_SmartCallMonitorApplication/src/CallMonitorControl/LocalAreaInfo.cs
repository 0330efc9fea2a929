/*
 * Holds one local area code with its name, and a list type that groups such entries for one
 * country.
 */
using System.Collections.Generic;

namespace SmartCallMonitorApplication.CallMonitorControl
{
    public class LocalAreaInfoList : List<LocalAreaInfo>
    {
        public void LoadFromFile(string pFileName)
        {
            this.Clear();
        }
    }

    public class LocalAreaInfo
    {
        public string Name { get; set; }
        public string LocalAreaCode { get; set; }

        /// <summary>
        /// The code comes first, matching the field order the loader reads from the data files.
        /// </summary>
        public LocalAreaInfo(string pLocalAreaCode, string pName)
        {
            Name = pName;
            LocalAreaCode = pLocalAreaCode;
        }
    }
}
