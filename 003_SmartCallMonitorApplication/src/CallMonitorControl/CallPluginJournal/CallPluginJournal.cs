/*
 * Abstract base for journal plugins that receive calls, adding display, ordering and filtering
 * settings to CallPlugin. WriteCall is the per-call entry point. WriteCallBeforeLookup forwards to
 * it only when ActBeforeLookup is set, and ShallActOnCall is the hook a subclass overrides to
 * decide whether a call is handled. StartJournal, StopJournal and Write are left to each subclass.
 */
using System;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.Models;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using Jam.Utils.PlugIn;
using System.ComponentModel;
using System.Drawing;
using static SmartCallMonitorApplication.Models.CallInfo;
using SmartCallMonitorApplication.DataAccess;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal
{
   [Serializable]
   public abstract class CallPluginJournal : CallPlugin, ICallPluginJournal
   {
      private int m_Priority;
      private bool m_Enabled;
      private bool m_Visible;
      private string m_Name;
      private string m_Text;
      private string m_ToolTipText;
      private Image m_Icon;
      private bool m_Removable;
      private bool m_NewInstaceAllowed;
      private bool m_ActBeforeLookup;

      public int Priority
      {
         get { return m_Priority; }
         set { m_Priority = value; }
      }

      [MigrateSettings(MigrationBehaviour.Migrate)]
      public bool Enabled
      {
         get { return m_Enabled; }
         set { m_Enabled = value; }
      }

      public bool Visible
      {
         get { return m_Visible; }
         set { m_Visible = value; }
      }

      public string Name
      {
         get { return m_Name; }
         set { m_Name = value; }
      }

      [Localizable(true)]
      public string Text
      {
         get { return m_Text; }
         set { m_Text = value; }
      }

      [Localizable(true)]
      public string ToolTipText
      {
         get { return m_ToolTipText; }
         set { m_ToolTipText = value; }
      }

      [XmlIgnore]
      public Image Icon
      {
         get { return m_Icon; }
         set { m_Icon = value; }
      }

      public bool Removable
      {
         get { return m_Removable; }
         set { m_Removable = value; }
      }

      public bool NewInstaceAllowed
      {
         get { return m_NewInstaceAllowed; }
         set { m_NewInstaceAllowed = value; }
      }

      public bool ActBeforeLookup
      {
         get { return m_ActBeforeLookup; }
         set { m_ActBeforeLookup = value; }
      }

      public CallStatus ActOnStatus { get; set; }

      public CallType ActOnType { get; set; }

      /// <summary>
      /// Accepts every call by default. ActOnStatus and ActOnType are not consulted here, so a
      /// subclass that wants those filters must test them itself.
      /// </summary>
      public virtual bool ShallActOnCall(Call pCall)
      {
         return true;
      }

      /// <summary>
      /// The default only evaluates ShallActOnCall and writes nothing. Subclasses replace the whole
      /// method, so any filtering must be repeated in the override.
      /// </summary>
      public virtual void WriteCall(Call pCall)
      {
         this.ShallActOnCall(pCall);
      }

      public virtual void WriteCallBeforeLookup(Call pCall)
      {
         // Dispatches to the virtual WriteCall, so with ActBeforeLookup true the subclass's write
         // also runs at this earlier point. With it false, nothing happens here.
         if (ActBeforeLookup)
            WriteCall(pCall);
      }
      public abstract void StartJournal();

      public abstract void StopJournal();

      public abstract void Write(string pText);

   }
}
