/*
 * Base settings contract: a list description and a version string.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting
{
   public interface ICallMonitorPlugInSettingBase
   {
      string ListDescription { set; get; }
      string Version { set; get; }
   }
}
