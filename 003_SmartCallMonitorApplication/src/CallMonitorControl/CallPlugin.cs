/*
 * Base class for call plugins. It holds the link to the MonitorControl the plugin registers with,
 * plus flags for activation, version and initialization. Assigning MonitorControl moves the
 * plugin's registration, and Active can only turn on while Available reports true.
 */
using System;
using SmartCallMonitorApplication.CallMonitorControl;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorControl
{
   [Serializable]
   public abstract class CallPlugin : ICallPlugin
   {
      private MonitorControl m_MonitorControl;
      private bool m_Active;
      private string m_Version;
      private bool m_IsInitialized;

      [XmlIgnore()]
      public MonitorControl MonitorControl
      {
         get { return m_MonitorControl; }
         // Deregisters from the previous control before registering with the new one, so assigning
         // null just detaches. Reassigning the same control deregisters it and then registers it
         // again.
         set
         {
            if (m_MonitorControl != null)
            {
               m_MonitorControl.DeregisterPlugin(this);
            }
            m_MonitorControl = value;
            if (m_MonitorControl != null)
            {
               m_MonitorControl.RegisterPlugin(this);
            }
         }
      }

      public virtual bool Available
      {
         get { return true; }
      }

      public virtual bool Active
      {
         get { return m_Active; }
         set
         {
            // A subclass that overrides Available to return false pins Active at false, whatever
            // value is assigned.
            if (!this.Available)
            {
               m_Active = false;
               return;
            }

            if (m_Active == value) return;

            m_Active = value;
         }
      }

      public string Version
      {
         get { return m_Version; }
         set { m_Version = value; }
      }

      [XmlIgnore]
      public virtual bool IsInitialized
      {
         get { return m_IsInitialized; }
         set { m_IsInitialized = value; }
      }
   }
}
