// Stand-in for JulMar.Atapi (TAPI 2.x wrapper): a call on the simulated telephony device (TapiSimulator). Call control
// (answer, hold, unhold, drop, redirect, transfer) changes the call as a device would and raises the line's events.

using System;

namespace JulMar.Atapi
{
    /// <summary>
    /// A call on a line.
    /// </summary>
    public class TapiCall
    {
        internal TapiCall(TapiLine pLine, TapiAddress pAddress, CallOrigins pOrigin, CallReasons pReason, Privilege pPrivilege)
        {
            Line = pLine;
            Address = pAddress;
            CallOrigin = pOrigin;
            CallReason = pReason;
            Privilege = pPrivilege;
            CallerId = CallerName = CalledId = CalledName = ConnectedId = ConnectedName = String.Empty;
            RedirectingId = RedirectingName = RedirectionId = RedirectionName = String.Empty;
        }

        /// <summary>The call id.</summary>
        public int Id { get; internal set; }

        /// <summary>The id of a related call, 0 when none.</summary>
        public int RelatedId { get; internal set; }

        /// <summary>The address the call is on, or null.</summary>
        public TapiAddress Address { get; private set; }

        /// <summary>The line the call is on.</summary>
        public TapiLine Line { get; private set; }

        /// <summary>The state of the call.</summary>
        public CallState CallState { get; internal set; }

        /// <summary>Where the call comes from.</summary>
        public CallOrigins CallOrigin { get; internal set; }

        /// <summary>Why the call arrived.</summary>
        public CallReasons CallReason { get; internal set; }

        /// <summary>The caller's number.</summary>
        public string CallerId { get; internal set; }

        /// <summary>The caller's name.</summary>
        public string CallerName { get; internal set; }

        /// <summary>The called number.</summary>
        public string CalledId { get; internal set; }

        /// <summary>The called party's name.</summary>
        public string CalledName { get; internal set; }

        /// <summary>The number the call is connected to.</summary>
        public string ConnectedId { get; internal set; }

        /// <summary>The name of the party the call is connected to.</summary>
        public string ConnectedName { get; internal set; }

        /// <summary>The number that redirected the call here.</summary>
        public string RedirectingId { get; internal set; }

        /// <summary>The name of the party that redirected the call here.</summary>
        public string RedirectingName { get; internal set; }

        /// <summary>The number the call was redirected to.</summary>
        public string RedirectionId { get; internal set; }

        /// <summary>The name of the party the call was redirected to.</summary>
        public string RedirectionName { get; internal set; }

        /// <summary>The privilege the application holds on the call.</summary>
        public Privilege Privilege { get; set; }

        /// <summary>What can be done with the call in its current state.</summary>
        public CallFeatureSet Features
        {
            get { return new CallFeatureSet(CallState); }
        }

        internal int PermanentLineId { get; set; }

        /// <summary>
        /// Answers an offering call: it becomes connected.
        /// </summary>
        public void Answer()
        {
            Require(Features.CanAnswer, "answer");
            TapiSimulator.SetState(this, CallState.Connected);
        }

        /// <summary>
        /// Puts a connected call on hold.
        /// </summary>
        public void Hold()
        {
            Require(Features.CanHold, "hold");
            TapiSimulator.SetState(this, CallState.OnHold);
        }

        /// <summary>
        /// Takes a held call off hold: it becomes connected again.
        /// </summary>
        public void Unhold()
        {
            Require(Features.CanUnhold, "unhold");
            TapiSimulator.SetState(this, CallState.Connected);
        }

        /// <summary>
        /// Drops the call: it goes Disconnected, then Idle, and leaves the line.
        /// </summary>
        public void Drop()
        {
            Require(Features.CanDrop, "drop");
            TapiSimulator.Hangup(this);
        }

        /// <summary>
        /// Redirects an offering call to another number: the call leaves this line.
        /// </summary>
        public void Redirect(string pDestinationAddress, int pCountryCode)
        {
            Require(Features.CanRedirect && !String.IsNullOrEmpty(pDestinationAddress), "redirect");
            RedirectionId = pDestinationAddress;
            TapiSimulator.RaiseInfoChanged(this, CallInfoChangeTypes.RedirectionId);
            TapiSimulator.SetState(this, CallState.Idle);
        }

        /// <summary>
        /// Transfers a connected call to another number without consultation: the call leaves this line.
        /// </summary>
        public void BlindTransfer(string pDestinationAddress, int pCountryCode)
        {
            Require(Features.CanBlindTransfer && !String.IsNullOrEmpty(pDestinationAddress), "transfer");
            RedirectionId = pDestinationAddress;
            TapiSimulator.RaiseInfoChanged(this, CallInfoChangeTypes.RedirectionId);
            TapiSimulator.SetState(this, CallState.Disconnected);
            TapiSimulator.SetState(this, CallState.Idle);
        }

        /// <summary>
        /// Sets up a consultation transfer: this call is held pending the transfer, and a new consultation call to
        /// the target address is returned, dialing on the same line.
        /// </summary>
        public TapiCall SetupTransfer(MakeCallParams pParameters)
        {
            Require(Features.CanSetupTransfer, "set up a transfer for");
            TapiSimulator.SetState(this, CallState.OnHoldPendingTransfer);

            var consultation = new TapiCall(Line, Address, CallOrigins.Outbound, CallReasons.Direct, Privilege.Owner);
            consultation.CallerId = Address != null ? Address.Address : String.Empty;
            consultation.CalledId = pParameters != null && pParameters.TargetAddress != null ? pParameters.TargetAddress : String.Empty;
            consultation.RelatedId = Id;
            TapiSimulator.AddCall(TapiSimulator.GetLine(PermanentLineId), consultation, CallState.Dialtone);
            return consultation;
        }

        /// <summary>
        /// Moves the call onto another line object of the same line (after the program rebuilt its lines).
        /// </summary>
        internal void MoveTo(TapiLine pLine)
        {
            Line = pLine;
            if (Address != null)
            {
                Address = Array.Find(pLine.Addresses, address => address.Address == Address.Address);
            }
        }

        /// <summary>
        /// A TapiException unless the application owns the call and the call allows the operation now.
        /// </summary>
        private void Require(bool pAllowed, string pOperation)
        {
            if (Privilege != Privilege.Owner)
            {
                throw new TapiException("Cannot " + pOperation + " call " + Id + ": not the owner.");
            }
            if (!pAllowed)
            {
                throw new TapiException("Cannot " + pOperation + " call " + Id + " in state " + CallState + ".");
            }
        }
    }
}
