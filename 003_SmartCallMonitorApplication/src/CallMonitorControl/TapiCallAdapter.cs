using JulMar.Atapi;
#region Using directives

using System;

using DevExpress.Mvvm;

#endregion

namespace SmartCallMonitorApplication.CallMonitorControl
{
    /// <summary>
    /// Wrapper for a TaPI call. As there is no default constructor in TaPICall class,
    /// itself it can not be used for binding call properties in the CallControl.
    /// </summary>
    public class TapiCallAdapter : BindableObject
    {
        #region Member

        /// <summary>
        /// Every displayed property is read from this call at get time, so replacing it is the only
        /// way the bound values change.
        /// </summary>
        private TapiCall m_Call;

        private string m_CallType;

        private string m_State;

        private string m_CalledId;

        private string m_CallerId;

        #endregion

        #region Constructors, Destructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TapiCallAdapter()
        {

        }

        /// <summary>
        /// Expanded constructor.
        /// </summary>
        /// <param name="pCall">TAPI call.</param>
        public TapiCallAdapter(TapiCall pCall)
        {
            // A null call is allowed; every property then falls back to 0 or an empty string.
            m_Call = pCall;
        }

        #endregion

        #region Methods

        #region Properties

        /// <summary>
        /// The call Id. This property is readonly.
        /// </summary>
        public Int32 Id { get { return m_Call != null ? m_Call.Id : 0; } }

        /// <summary>
        /// The call as TAPI call. This call is used for direct access to the TAPI call.
        /// </summary>
        public TapiCall Call { get { return m_Call; } set { m_Call = value; this.RaisePropertyChanged("Call"); this.RaisePropertyChanged("Id"); this.RaisePropertyChanged("CallType"); this.RaisePropertyChanged("State"); this.RaisePropertyChanged("CalledId"); this.RaisePropertyChanged("CallerId"); } }

        /// <summary>
        /// The call type.
        /// </summary>
        public string CallType { get { return m_Call != null ? m_Call.CallOrigin.ToString() : String.Empty; } set { m_CallType = value; this.RaisePropertyChanged("CallType"); } }

        /// <summary>
        /// The call state.
        /// </summary>
        public string State { get { return m_Call != null ? m_Call.CallState.ToString() : String.Empty; } set { m_State = value; this.RaisePropertyChanged("State"); } }

        /// <summary>
        /// The number of the called party.
        /// </summary>
        public string CalledId { get { return m_Call != null ? m_Call.CalledId.ToString() : String.Empty; } set { m_CalledId = value; this.RaisePropertyChanged("CalledId"); } }

        /// <summary>
        /// The number of the calling party.
        /// </summary>
        public string CallerId { get { return m_Call != null ? m_Call.CallerId.ToString() : String.Empty; } set { m_CallerId = value; this.RaisePropertyChanged("CallerId"); } }

        #endregion

        /// <summary>
        /// Compares the given TapiCallAdater object to our owned one. 
        /// </summary>
        /// <param name="pComp">Given TapiCallAdapter object.</param>
        public bool Equals(TapiCallAdapter pComp)
        {
            // Two adapters without calls are never equal, even to themselves; only the wrapped
            // calls are compared, by the call's own Equals.
            return m_Call != null && pComp.Call != null ? Call.Equals(pComp.Call) : false;
        }

        #endregion
    }
}
