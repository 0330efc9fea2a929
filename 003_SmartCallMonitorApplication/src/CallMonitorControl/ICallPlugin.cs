/*
 * Base contract that every call plugin interface here extends, where Available is the only
 * read-only member.
 */
using SmartCallMonitorApplication.CallMonitorControl;

namespace SmartCallMonitorApplication.CallMonitorControl
{
   public interface ICallPlugin
   {
      MonitorControl MonitorControl { set; get; }
      bool Available { get; }
      bool Active { set; get; }
      string Version { set; get; }
      bool IsInitialized { set; get; }
   }
}
