/*
 * Configures the inherited settings provider to use SCM_settings.settings as its file name, set
 * once at construction.
 */
#region Using Directives

using Jam.Configuration;

#endregion

namespace SmartCallMonitorApplication.Core.Settings
{
   public class XmlFileAppSettingsProvider : XmlFileSettingsProviderEx
   {
      public XmlFileAppSettingsProvider( )
      {
         base.SettingsFileName = @"SCM_settings.settings";
      }
   }
}
