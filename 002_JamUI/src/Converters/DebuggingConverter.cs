using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// This converter is for debugging XAML converters.
    /// </summary>
    public class DebuggingConverter : IValueConverter
    {
        #region Properties
        /// <summary>
        /// True means automatically hit a breakpoint when converting.
        /// </summary>
        /// <remarks>
        /// Only do this as a temporary precaution. Don't use in production mode.
        /// </remarks>
        public bool AutoBreak { get; set; }
        #endregion

        #region IValueConverter Members
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="pValue">The value produced by the binding source.</param>
        /// <param name="pTargetType">The type of the binding target property.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
        {
            // Hit a breakpoint here.
            if (AutoBreak)
            {
                // Stops here on every conversion while AutoBreak is set, so the value, target type
                // and parameter can be inspected live. With no debugger attached, Debugger.Break
                // can bring up a prompt to attach one or stop the process.
                Debugger.Break();
            }

            // Parameter is not null, return it.
            return (pParameter != null) ? pParameter : pValue;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="pValue">The value that is produced by the binding target.</param>
        /// <param name="pTargetType">The type to convert to.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
        {
            // Hit a breakpoint here.
            if (AutoBreak)
            {
                Debugger.Break();
            }

            // Passes the target value back unchanged. ConvertBack never substitutes the parameter,
            // unlike Convert.
            return pValue;
        }
        #endregion
    }
}
