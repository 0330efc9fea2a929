/*
 * Contract for a call plugin that runs a reverse lookup on a call, returning a boolean, with
 * display members.
 */
using System.Drawing;
using System.Xml.Serialization;

using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup
{
   public interface ICallPluginLookup : ICallPlugin
   {
      bool ReverseLookup(Call pCall);
      int Priority { set; get; }
      bool Visible { set; get; }
      bool Enabled { set; get; }
      string Name { set; get; }
      string Text { set; get; }
      string ToolTipText { set; get; }
      /// <summary>
      /// Icon is left out when the plugin is serialized with XmlSerializer.
      /// </summary>
      [XmlIgnore]
      Image Icon { set; get; }
   }
}
