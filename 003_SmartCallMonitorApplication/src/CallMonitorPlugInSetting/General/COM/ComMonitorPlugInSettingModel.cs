/*
 * Holds the serial port name and initialisation string for the COM monitor plug-in as strings that
 * start null. Each setter stores the value and calls OnPropertyChanged without comparing it to the
 * old one.
 */
using System.Xml.Serialization;
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM
{
  [XmlType("ComMonitorPlugInSettingModel")]
  public class ComMonitorPlugInSettingModel : GeneralPlugInSettingModelBase, IComMonitorPlugInSetting
  {
    private string m_COM_Port;
    private string m_COM_Initalisation_String;



    #region PlugIn settings

    public string COM_Port
    {
      get { return m_COM_Port; }
      set
      {
        m_COM_Port = value;
        OnPropertyChanged(() => COM_Port);
      }
    }

    public string COM_InitalisationString
    {
      get { return m_COM_Initalisation_String; }
      set
      {
        m_COM_Initalisation_String = value;
        OnPropertyChanged(() => COM_InitalisationString);
      }
    }

    #endregion
  }
}
