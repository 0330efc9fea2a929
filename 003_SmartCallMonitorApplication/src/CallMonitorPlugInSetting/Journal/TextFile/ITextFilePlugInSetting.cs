/*
 * Per-user settings for logging calls to a text file: the file path and the row text, both
 * strings.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile
{
    using System.Configuration;


    public interface ITextFilePlugInSetting : IJournalPlugInSettingBase
    {

        #region TextFilePlugin properties

        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string TextFile_Path { get; set; }

        /// <summary>
        /// The row text is a single string, and this interface does not parse it.
        /// </summary>
        [UserScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        string TextFile_Row { get; set; }

        #endregion
    }
}
