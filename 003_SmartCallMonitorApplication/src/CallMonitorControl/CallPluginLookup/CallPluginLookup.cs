/*
 * Abstract base for lookup plugins that try to resolve the contact behind a call. It adds
 * priority, enablement, display text and icon settings to CallPlugin, and subclasses supply
 * ReverseLookup.
 */
using System;
using SmartCallMonitorApplication.Models;
using Jam.Utils.PlugIn;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup
{
   [Serializable]
   public abstract class CallPluginLookup : CallPlugin, ICallPluginLookup
   {
      /// <summary>
      /// The bool result is the only signal the base defines. A subclass that tags a contact, as
      /// LookupCountryCode does through ContactModel.LookedUpBy, may still return false.
      /// </summary>
      public abstract bool ReverseLookup(Call pCall);

      private int m_Priority;
      private bool m_Enabled;
      private bool m_Visible;
      private string m_Name;
      private string m_Text;
      private string m_ToolTipText;
      private Image m_Icon;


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

      /// <summary>
      /// Excluded from XML serialization, so a loaded lookup plugin has no Icon until one is
      /// assigned.
      /// </summary>
      [XmlIgnore]
      public Image Icon
      {
         get { return m_Icon; }
         set { m_Icon = value; }
      }

   }
}
