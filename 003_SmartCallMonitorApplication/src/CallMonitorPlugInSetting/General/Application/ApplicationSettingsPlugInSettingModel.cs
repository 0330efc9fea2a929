/*
 * Holds application-wide flags and a test number as plain auto-properties under a fixed XmlType
 * name. None of these setters calls OnPropertyChanged, so assigning them raises no change
 * notification from this class.
 */
using System;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Core.Settings;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application
{
  [XmlType("ApplicationSettingsPlugInSettingModel")]
  public class ApplicationSettingsPlugInSettingModel : GeneralPlugInSettingModelBase, IApplicationSettingsPlugInSetting
  {
    public Boolean Main_StartMonitoringOnStartup { get; set; }
    public Boolean Main_RunInSystemTray { get; set; }
    public Boolean Main_ShowSplashScreenOnStartup { get; set; }
    public Boolean UpdateOlContactsOnAppStart { get; set; }
    public Boolean UpdateOlContactsOnOlItemChange { get; set; }
    public Boolean IsMonitoringActive { get; set; }

    /// <summary>
    /// The attribute names this same property by string, so renaming the property means changing
    /// that string too.
    /// </summary>
    [IgnoreSettingsChange("TestCallNumberString")]
    public String TestCallNumberString { get; set; }

    public Boolean AutomaticUpdateCheck { get; set; }

    public Boolean ShowExportDialog { get; set; }
    public Boolean ShowMissedCallsDialog { get; set; }

    public Boolean ShowTapiInitFailedDialog { get; set; }
  }
}
