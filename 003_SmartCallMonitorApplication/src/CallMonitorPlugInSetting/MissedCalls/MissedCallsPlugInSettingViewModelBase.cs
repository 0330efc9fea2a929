using System;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls
{
    /// <summary>
    /// ViewModel base class for a CallMonitorPlugInSetting.
    /// </summary>
    public abstract class MissedCallsPlugInSettingViewModelBase : CallMonitorPlugInSettingViewModelBase, IMissedCallsPlugInSettingBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MissedCallsPlugInSettingViewModelBase"/> class.
        /// </summary>
        /// <param name="pListDescription">The list description.</param>
        /// <param name="pModel">The model.</param>
        protected MissedCallsPlugInSettingViewModelBase(String pListDescription, MissedCallsPlugInSettingModelBase pModel)
            : base(pListDescription, pModel)
        {
        }

        #endregion Constructors
        
        #region Plug-In Interface Member

        /// <summary>
        /// Gets or sets the type of the plug ins interface.
        /// </summary>
        /// <value>
        /// The type of the plug ins interface.
        /// </value>
        public new MissedCallsPlugInSettingViewModelBase PlugInsInterfaceType
        {
            // 'new' hides the base member, so code holding a base-class reference reads the base
            // value instead. Its type is this class itself.
            get;
            set;
        }

        #endregion Plug-In Interface Member
    }
}
