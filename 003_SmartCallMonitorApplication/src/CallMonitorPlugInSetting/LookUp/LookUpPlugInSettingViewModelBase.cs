/*
 * Abstract base for lookup plug-in setting view models that passes the list description and a
 * lookup model on to the general plug-in setting base.
 */
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp
{
    public abstract class LookUpPlugInSettingViewModelBase : CallMonitorPlugInSettingViewModelBase, ILookUpPlugInSettingBase
    {
        protected LookUpPlugInSettingViewModelBase(string pListDescription, LookUpPlugInSettingModelBase pModel)
            : base(pListDescription, pModel)
        { }

        #region IPlugInSettingBase Members

        public LookUpPlugInSettingViewModelBase PlugInsInterfaceType
        { get; set; }

        #endregion
    }
}
