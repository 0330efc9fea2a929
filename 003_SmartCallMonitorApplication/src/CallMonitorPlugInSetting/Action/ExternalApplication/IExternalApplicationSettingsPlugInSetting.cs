/*
 * Settings contract for an external-application action: path, parameter and condition strings,
 * each marked as a user-scoped setting, layered on the action and plugin setting bases.
 */
using System.Configuration;
using System.Diagnostics;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication
{
   public interface IExternalApplicationSettingsPlugInSetting : IActionPlugInSettingBase, ICallMonitorPlugInSettingBase
   {
      [UserScopedSetting, DebuggerNonUserCode]
      string Action_ExternalApplication_Path { set; get; }

      [UserScopedSetting, DebuggerNonUserCode]
      string Action_ExternalApplication_Parameter { set; get; }

      [UserScopedSetting, DebuggerNonUserCode]
      string Action_ExternalApplication_Condition { set; get; }
   }
}
