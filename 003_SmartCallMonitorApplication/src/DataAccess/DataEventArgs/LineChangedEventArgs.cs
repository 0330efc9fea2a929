using SmartCallMonitorApplication.Models;
using System;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs
{

    /// <summary>
    /// Event Arguments used when a Line is changed in the Repository.
    /// </summary>
    public class LineChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The Line that was just changed in the Repository.
        /// </summary>
        public Line Line;

        /// <summary>
        /// Line is a public field, so handlers can reassign it; later handlers see the change.
        /// </summary>
        public LineChangedEventArgs(Line pLine)
        {
            Line = pLine;
        }
    }
}
