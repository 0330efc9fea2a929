/*
 * Contract for a call plugin that parses a call's number, with a priority.
 */
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser
{
   public interface ICallPluginNumberParser : ICallPlugin
   {
      int Priority { set; get; }
      bool ParseNumber(Call pCall);
   }
}
