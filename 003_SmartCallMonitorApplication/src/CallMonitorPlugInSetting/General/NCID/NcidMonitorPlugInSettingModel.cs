/*
 * Holds the server address, port and timeout for the NCID monitor plug-in. Each setter stores its
 * value and calls OnPropertyChanged.
 */
using System.Xml.Serialization;
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID
{
  [XmlType("NcidMonitorPlugInSettingModel")]
  public class NcidMonitorPlugInSettingModel : GeneralPlugInSettingModelBase, INcidMonitorPlugInSetting
  {
    private string m_NcidServerIpAddress;
    /// <summary>
    /// Port and timeout are decimal and both default to 0. No range or whole-number check happens
    /// in this class, so 0, negative values and fractions are stored as given.
    /// </summary>
    private decimal m_NcidServerPort;
    private decimal m_NcidTimeoutTime;

    #region PlugIn settings

    public string NcidServerIpAddress
    {
      get { return m_NcidServerIpAddress; }
      set
      {
        m_NcidServerIpAddress = value;
        OnPropertyChanged(()=>NcidServerIpAddress);
      }
    }

    public decimal NcidServerPort
    {
      get { return m_NcidServerPort; }
      set
      {
        m_NcidServerPort = value;
        OnPropertyChanged(() => NcidServerPort);
      }
    }

    public decimal NcidTimeoutTime
    {
      get { return m_NcidTimeoutTime; }
      set
      {
        m_NcidTimeoutTime = value;
        OnPropertyChanged(() => NcidTimeoutTime);
      }
    }



    #endregion
  }
}
