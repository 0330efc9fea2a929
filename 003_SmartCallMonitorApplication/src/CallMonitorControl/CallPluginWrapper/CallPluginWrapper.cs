using System;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper
{
    /// <summary>
    /// Base of the call wrappers (TAPI, NCID, COM modem) that watch the phone lines and report
    /// calls to the monitor. Each wrapper lists <see cref="ICallPluginWrapper"/> itself, so that the
    /// monitor starts, stops and listens to the wrapper's own members.
    /// </summary>
    public abstract class CallPluginWrapper : CallPlugin
    {
        #region Events

        /// <summary>
        /// Fired when a new call is detected.
        /// </summary>
        public event EventHandler<NewCallEventArgs> NewCall;

        /// <summary>
        /// Fired when the init of the wrapper has begun.
        /// </summary>
        public event Action InitStarted;

        /// <summary>
        /// Fired when the init of the wrapper is finished.
        /// </summary>
        public event Action<InitEventArgs> InitFinished;

        /// <summary>
        /// Fired when the shutdown of the wrapper has begun.
        /// </summary>
        public event Action ShutdownStarted;

        /// <summary>
        /// Fired when the shutdown of the wrapper is finished.
        /// </summary>
        public event Action ShutdownFinished;

        /// <summary>
        /// Fired when monitoring of a line is switched on or off.
        /// </summary>
        public event EventHandler<MonitoringChangedEventArgs> MonitoringChanged;

        /// <summary>
        /// Fired when the information of a line address changes.
        /// </summary>
        public event EventHandler<JulMar.Atapi.AddressInfoChangeEventArgs> AddressChanged;

        /// <summary>
        /// Fired when the information of a call changes.
        /// </summary>
        public event EventHandler<CallInfoChangedEventArgs> CallInfoChanged;

        /// <summary>
        /// Fired when the state of a call changes.
        /// </summary>
        public event EventHandler<CallStateChangedEventArgs> CallStateChanged;

        /// <summary>
        /// Fired when the information of a line changes.
        /// </summary>
        public event EventHandler<LineChangedEventArgs> LineInfoChanged;

        #endregion
    }
}
