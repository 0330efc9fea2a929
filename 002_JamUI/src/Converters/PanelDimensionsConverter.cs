using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
    /// <summary>
    /// A multi value converter that will convert the supplied array of values to either a summary double value or a double value with negative output.
    /// </summary>
    [ValueConversion( typeof( Double [] ), typeof( Double ) )]
    public sealed class PanelDimensionsConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Converts the supplied object array (collection of doubles are expected) and produces a summary output.
        /// </summary>
        /// <param name="pValues">Values to convert.</param>
        /// <param name="pTargetType">Target type.</param>
        /// <param name="pParameter">Parameters.</param>
        /// <param name="pCulture">Culture.</param>
        /// <returns>Converted value.</returns>
        public Object Convert( Object [] pValues, Type pTargetType, Object pParameter, CultureInfo pCulture )
        {
            // Starting at zero means an array with no numeric values yields zero.
            Double? result = 0.0;

            // Loop over all values and add.
            foreach ( var value in pValues )
            {
                Double doubleValue;
                // Each value is parsed from its text with the current culture, so both 12.0
                // and 12.5 are counted, while text that is not a number is skipped.
                Boolean valueIsNumber = Double.TryParse( value.ToString(), out doubleValue );
                if ( valueIsNumber == true )
                {
                    result = result + doubleValue;
                }
            }

            // Filter null value.
            if ( result == null )
            {
                return ( result );
            }
            else {
                // The total is negated for use as an offset: 10, 20 and "abc" sum to 30 and return
                // -30, boxed as a plain Double.
                return ( result * -1 );
            }
        }

        /// <summary>
        /// Unused.
        /// </summary>
        /// <param name="pValue">Value.</param>
        /// <param name="pTargetTypes">Target types.</param>
        /// <param name="pParameter">Parameters.</param>
        /// <param name="pCulture">Culture.</param>
        /// <returns>Throws exception.</returns>
        public Object [] ConvertBack( Object pValue, Type [] pTargetTypes, Object pParameter, CultureInfo pCulture )
        {
            throw new InvalidOperationException( "Converter can only convert from double[] to a negative value of the double values and sum then" );
        }

        #endregion
    }
}
