using SmartCallMonitorApplication.Models;
using System;

namespace SmartCallMonitorApplication.DataAccess.DataEventArgs {
    /// <summary>
    /// Event Arguments used when a Line is added to the Repository.
    /// </summary>
    public class LineAddedEventArgs : EventArgs 
    {
        /// <summary>
        /// The constructor which takes in the new Line that was just added to the Repository.
        /// </summary>
        /// <param name="pNewLine">The new Line that was just added to the Repository.</param>
        public LineAddedEventArgs(Line pNewLine)
        {
            // The Line is stored as given, with no null check; the private setter keeps handlers
            // from replacing it.
            NewLine = pNewLine;
        }

        /// <summary>
        /// The new Line that was just added to the Repository.
        /// </summary>
        public Line NewLine { get; private set; }
    }
}
