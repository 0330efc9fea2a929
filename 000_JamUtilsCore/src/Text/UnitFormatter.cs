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
        /// <returns>The number in that unit and the unit.</returns>
        public static FormattedValue FormatByte(long pBytes, ByteUnit pUnit)
        {
            double lAmount = pBytes / Math.Pow(1024, (int)pUnit);
            string lText = pUnit == ByteUnit.Byte ? lAmount.ToString("0", CultureInfo.CurrentCulture) : lAmount.ToString("0.0", CultureInfo.CurrentCulture);

            return new FormattedValue(lText, pUnit == ByteUnit.Byte ? "B" : pUnit.ToString());
        }
    }

    /// <summary>
    /// A number formatted for display together with its unit.
    /// </summary>
    public class FormattedValue
    {
        /// <summary>
        /// Creates the value.
        /// </summary>
        /// <param name="pValue">The formatted number.</param>
        /// <param name="pUnit">The unit.</param>
        public FormattedValue(string pValue, string pUnit)
        {
            Value = pValue;
            Unit = pUnit;
        }

        /// <summary>
        /// The formatted number.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// The unit.
        /// </summary>
        public string Unit { get; private set; }

        /// <summary>
        /// The number followed by the unit.
        /// </summary>
        /// <returns>The text.</returns>
        public override string ToString()
        {
            return Value + " " + Unit;
        }
    }
}
