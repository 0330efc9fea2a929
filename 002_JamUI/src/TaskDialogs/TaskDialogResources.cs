using System.Drawing;
using System.IO;

namespace Jam.UI.TaskDialogs
{
    /// <summary>
    /// The icons of the task dialog (error, information, question, warning). Each is an icon file embedded in this
    /// assembly under the name Jam.UI.TaskDialogs.Icons.&lt;name&gt;.ico.
    /// </summary>
    internal static class TaskDialogResources
    {
        #region Properties
        /// <summary>
        /// The icon of an error message.
        /// </summary>
        internal static Icon Error
        {
            get { return GetIcon("Error"); }
        }

        /// <summary>
        /// The icon of an information message.
        /// </summary>
        internal static Icon Information
        {
            get { return GetIcon("Information"); }
        }

        /// <summary>
        /// The icon of a question.
        /// </summary>
        internal static Icon Question
        {
            get { return GetIcon("Question"); }
        }

        /// <summary>
        /// The icon of a warning.
        /// </summary>
        internal static Icon Warning
        {
            get { return GetIcon("Warning"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads an embedded icon file.
        /// </summary>
        /// <param name="pName">The file name without extension.</param>
        /// <returns>The icon.</returns>
        private static Icon GetIcon(string pName)
        {
            using (Stream lStream = typeof(TaskDialogResources).Assembly.GetManifestResourceStream("Jam.UI.TaskDialogs.Icons." + pName + ".ico"))
            {
                return new Icon(lStream);
            }
        }
        #endregion
    }
}
