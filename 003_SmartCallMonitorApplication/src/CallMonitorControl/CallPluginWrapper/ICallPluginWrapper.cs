/*
 * Contract for a call plugin that starts and stops monitoring on all lines, reporting new calls
 * through NewCall and progress through start and finish events, where only InitFinished carries
 * arguments.
 */
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper
{
   public interface ICallPluginWrapper : ICallPlugin
   {
      void InitMonitorOnAllLines();
      void ShutdownMonitorOnAllLines();

      event System.EventHandler<NewCallEventArgs> NewCall;
      event System.Action InitStarted;
      event System.Action<InitEventArgs> InitFinished;
      event System.Action ShutdownStarted;
      event System.Action ShutdownFinished;
   }
}
