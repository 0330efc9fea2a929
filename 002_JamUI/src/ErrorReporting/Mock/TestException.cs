using System;

namespace Jam.UI.ErrorReporting.Mock
{
    /// <summary>
    /// The exception that the design-time error report shows.
    /// </summary>
    [Serializable]
    public class TestException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        /// <param name="pMessage">The message of the exception.</param>
        public TestException(string pMessage)
            : base(pMessage)
        {
        }
    }
}
