/*
 * Contract for a call plugin that shows an action for a call, with display text, icon and
 * priority, a boolean test on a call adapter, and a handler that also takes a native window
 * handle.
 */
using System.Drawing;

using SmartCallMonitorApplication.Adapter;

namespace SmartCallMonitorApplication.CallMonitorControl.CallInformationHandler
{
   public interface ICallerInformationHandler : ICallPlugin
   {
      string Name { set; get; }
      string Text { set; get; }
      string ToolTipText { set; get; }
      Image Icon { set; get; }
      int Priority { set; get; }

      bool CanHandleInformation(CallAdapter pCallAdapter);
      void HandleInformation(CallAdapter pCallAdapter, System.IntPtr pHandle);
   }
}
