using SmartCallMonitorApplication.DataAccess;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action
{
    /// <summary>
    /// base class for all plugin settings
    /// </summary>
    public abstract class ActionPlugInSettingViewModelBase : CallMonitorPlugInSettingViewModelBase, IActionPlugInSettingBase
    {
        /// <summary>
        /// constructor with parameter pPluginSetting
        /// </summary>
        /// <param name="pListDescription">plugin settins list description shown in the list</param>
        /// <param name="pModel">settings of the plugin</param>
        protected ActionPlugInSettingViewModelBase(string pListDescription, ActionPlugInSettingModelBase pModel)
            : base(pListDescription, pModel)
        {
            // This runs after the base constructor has already set this to true and loaded the
            // data, so action plugins end up without the activate checkbox.
            ActivateControlVisablity = false;
        }

        /// <summary>
        /// For plugins (e.g. external managed plugins) loaded from file instead of hard coded references!
        /// </summary>
        public new ActionPlugInSettingViewModelBase PlugInsInterfaceType { get; set; }
    }
}
