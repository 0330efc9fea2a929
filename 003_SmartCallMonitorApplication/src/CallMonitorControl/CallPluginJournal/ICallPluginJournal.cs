/*
 * Contract for a call plugin that keeps a record of calls: it can be started and stopped, writes
 * whole calls, calls before lookup or free text, and exposes a call status and call type to act
 * on.
 */
using SmartCallMonitorApplication.Models;
using static SmartCallMonitorApplication.Models.CallInfo;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal
{
   public interface ICallPluginJournal : ICallPlugin
   {
      // Act On
      CallStatus ActOnStatus { set; get; }
      CallType ActOnType { set; get; }

      // Plugin behaviour
      bool Removable { set; get; }
      bool NewInstaceAllowed { set; get; }
      bool Visible { set; get; }
      string Text { set; get; }
      string Name { set; get; }

      void StartJournal();
      void StopJournal();
      void WriteCall(Call pCall);
      void Write(string pText);
      void WriteCallBeforeLookup(Call pCall);
   }
}
