using System;
using JulMar.Atapi;

namespace SmartCallMonitorApplication.Models
{
    /// <summary>
    /// What can be done with a call right now (answer, drop, hold, unhold, redirect, transfer).
    /// The flags are filled from the TAPI call's current features and are cleared before a
    /// finished call is stored, so a stored call keeps no transient state.
    /// </summary>
    [Serializable]
    public class CallFlags
    {
        #region Constructors

        /// <summary>
        /// Creates flags that allow nothing.
        /// </summary>
        public CallFlags()
        {
        }

        /// <summary>
        /// Creates a copy of the given flags.
        /// </summary>
        /// <param name="pOther">The flags to copy.</param>
        public CallFlags(CallFlags pOther)
        {
            CanAnswer = pOther.CanAnswer;
            CanDrop = pOther.CanDrop;
            CanHold = pOther.CanHold;
            CanUnhold = pOther.CanUnhold;
            CanRedirect = pOther.CanRedirect;
            CanTransfer = pOther.CanTransfer;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The call can be answered.
        /// </summary>
        public bool CanAnswer { get; set; }

        /// <summary>
        /// The call can be dropped (hung up).
        /// </summary>
        public bool CanDrop { get; set; }

        /// <summary>
        /// The call can be put on hold.
        /// </summary>
        public bool CanHold { get; set; }

        /// <summary>
        /// The call is on hold and can be taken back.
        /// </summary>
        public bool CanUnhold { get; set; }

        /// <summary>
        /// The offered call can be redirected to another number.
        /// </summary>
        public bool CanRedirect { get; set; }

        /// <summary>
        /// The call can be transferred (blind or with consultation).
        /// </summary>
        public bool CanTransfer { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Resets all flags to false.
        /// </summary>
        public void Clear()
        {
            CanAnswer = false;
            CanDrop = false;
            CanHold = false;
            CanUnhold = false;
            CanRedirect = false;
            CanTransfer = false;
        }

        /// <summary>
        /// Takes the flags from the features the TAPI call currently offers.
        /// </summary>
        /// <param name="pCall">The TAPI call.</param>
        public void SetCallFlagsFromTapi(TapiCall pCall)
        {
            var features = pCall.Features;

            CanAnswer = features.CanAnswer;
            CanDrop = features.CanDrop;
            CanHold = features.CanHold;
            CanUnhold = features.CanUnhold;
            CanRedirect = features.CanRedirect;
            CanTransfer = features.CanBlindTransfer || features.CanSetupTransfer;
        }

        #endregion
    }
}
