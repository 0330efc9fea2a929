/*
 * Holds the search URL for a web-search action plug-in. The explicit XmlType name keeps the XML
 * type name fixed even if the class is renamed.
 */
using System;
using System.Xml.Serialization;
using Jam.Configuration;


namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch
{
  [XmlType("WebSearchPlugInSettingModel")]
  public class WebSearchPlugInSettingModel : ActionPlugInSettingModelBase, IWebSearchPlugInSetting
  {
    private string m_WebSearchURL;

    #region PlugIn settings

    public string WebSearchURL
    {
      get { return m_WebSearchURL; }
      set
      {
        m_WebSearchURL = value;
        OnPropertyChanged(() => WebSearchURL);
      }
    }

    #endregion
  }
}
