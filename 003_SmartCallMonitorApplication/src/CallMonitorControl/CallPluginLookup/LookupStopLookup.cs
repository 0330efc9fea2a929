using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup
{
    /// <summary>
    /// First lookup of the chain. It finds no contact; reporting success ends the lookup chain, so
    /// calls with too short numbers or of the excluded directions are not looked up.
    /// </summary>
    public class LookupStopLookup : CallPluginLookup
    {
        #region Properties

        /// <summary>
        /// Gets or sets whether numbers shorter than <see cref="MinLengthOfNumber"/> are not looked up.
        /// </summary>
        public bool EnableMinLength { get; set; }

        /// <summary>
        /// Gets or sets the length a number needs at least to be looked up.
        /// </summary>
        public int MinLengthOfNumber { get; set; }

        /// <summary>
        /// Gets or sets whether calls of the directions in <see cref="CallDirection"/> are not looked up.
        /// </summary>
        public bool EnableCallDirection { get; set; }

        /// <summary>
        /// Gets or sets the call types (a <see cref="CallInfo.CallType"/> bit mask) that are not looked up.
        /// </summary>
        public int CallDirection { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true, which ends the lookup chain, when the number is too short or the call
        /// has one of the excluded directions.
        /// </summary>
        /// <param name="pCall">The call to look up.</param>
        /// <returns>True when no further lookup shall run.</returns>
        public override bool ReverseLookup(Call pCall)
        {
            if (this.EnableMinLength)
            {
                string number = pCall.CallInfo.CalledNumber ?? string.Empty;
                if (number.Length < this.MinLengthOfNumber)
                {
                    return true;
                }
            }

            if (this.EnableCallDirection)
            {
                if ((this.CallDirection & (int)pCall.CallInfo.Type) != 0)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
