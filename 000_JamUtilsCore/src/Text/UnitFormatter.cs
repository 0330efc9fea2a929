using System;
using System.Globalization;

namespace Jam.Text
{
    /// <summary>
    /// Formats amounts in units.
    /// </summary>
    public static class UnitFormatter
    {
        /// <summary>
        /// Expresses a byte count in a unit.
        /// </summary>
        /// <param name="pBytes">The byte count.</param>
        /// <param name="pUnit">The unit.</param>
        /// <returns>The number in that unit.</returns>
        public static FormattedValue FormatByte(long pBytes, ByteUnit pUnit)
        {
            double lAmount = pBytes / Math.Pow(1024, (int)pUnit);
            string lText = pUnit == ByteUnit.Byte ? lAmount.ToString("0", CultureInfo.CurrentCulture) : lAmount.ToString("0.0", CultureInfo.CurrentCulture);

            return new FormattedValue(lText);
        }
    }

    /// <summary>
    /// A number formatted for display.
    /// </summary>
    public class FormattedValue
    {
        /// <summary>
        /// Creates the value.
        /// </summary>
        /// <param name="pValue">The formatted number.</param>
        public FormattedValue(string pValue)
        {
            Value = pValue;
        }

        /// <summary>
        /// The formatted number.
        /// </summary>
        public string Value { get; private set; }
    }
}
