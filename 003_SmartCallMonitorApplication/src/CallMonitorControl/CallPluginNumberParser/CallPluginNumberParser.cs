/*
 * Base for number-parser plugins: subclasses implement ParseNumber for a Call, while Priority is
 * only stored here for other code to read.
 */
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser
{
    /// <summary>
    /// Base class of all number parser implementations
    /// </summary>
    public abstract class CallPluginNumberParser : CallPlugin, ICallPluginNumberParser
    {
        #region Member

        private int m_Priority;

        #endregion
        #region Member: Methods
       
        /// <summary>
        /// Each subclass decides what the returned bool means for the call; this class adds no
        /// behaviour of its own.
        /// </summary>
        public abstract bool ParseNumber(Call pCall);

        #endregion
        #region Property

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        #endregion
        #region Constructor

        protected CallPluginNumberParser()
        {
        }

        #endregion
    }
}
