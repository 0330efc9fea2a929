using System;

namespace Jam
{
    /// <summary>
    /// An exception raised on purpose, to try out the error reporting.
    /// </summary>
    [Serializable]
    public class TestException : Exception
    {
        /// <summary>
        /// Creates the exception with the given message.
        /// </summary>
        /// <param name="pMessage">The message of the exception.</param>
        public TestException(string pMessage)
            : base(pMessage)
        {
        }
    }
}
