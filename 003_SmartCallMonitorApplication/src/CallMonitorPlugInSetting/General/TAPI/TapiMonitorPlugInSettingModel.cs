/*
 * Holds the TAPI monitor plug-in settings: number prefixes, timing and retry values,
 * call-direction flags, and the chosen outgoing line with the list it is picked from. Most setters
 * store the value and then call OnPropertyChanged, but three auto-properties call nothing. The
 * available-lines list is created on first read, so its getter does not return null.
 */
using System;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorControl;
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI
{
  [XmlType("TapiMonitorPlugInSettingModel")]
  public class TapiMonitorPlugInSettingModel : GeneralPlugInSettingModelBase, ITapiMonitorPlugInSetting
  {
    private string m_Common_PhonePrefix;
    private string m_Common_PhonePrefix_ForOutgoingCalls;
    private bool m_Main_RestartTimer_Enabled;
    /// <summary>
    /// The interval is an int with no unit or range enforced here, so 0 and negative values are
    /// kept as given.
    /// </summary>
    private int m_Main_RestartTimer_Interval;
    private bool m_Main_SleepOnLineInit_Enabled;
    /// <summary>
    /// The line-init sleep is stored as decimal, unlike the int retry sleep further down.
    /// </summary>
    private decimal m_TAPI_SleepOnLineInit;
    /// <summary>
    /// The three direction flags are stored separately. Nothing in this class keeps exactly one of
    /// them true, so all three or none may be set.
    /// </summary>
    private bool m_TAPI_IsIncoming_Selected;
    private bool m_TAPI_IsOutgoing_Selected;
    private bool m_TAPI_IsBoth_Selected;
    private int m_TapiInternalNumbersLength;
    private TapiLineAdapter m_TAPI_LineForOutgoingCalls;
    private TapiLineAdapterList m_TAPI_AvailableTapiLines;

    #region PlugIn settings

    public String Common_PhonePrefix
    {
      get { return m_Common_PhonePrefix; }
      set
      {
        m_Common_PhonePrefix = value;
        OnPropertyChanged(() => Common_PhonePrefix);
      }
    }

    public String Common_PhonePrefix_ForOutgoingCalls
    {
      get { return m_Common_PhonePrefix_ForOutgoingCalls; }
      set
      {
        m_Common_PhonePrefix_ForOutgoingCalls = value;
        OnPropertyChanged(() => Common_PhonePrefix_ForOutgoingCalls);
      }
    }


    /// <summary>
    /// This auto-property stores the value but, unlike the neighbouring properties, calls no
    /// OnPropertyChanged.
    /// </summary>
    public String Common_PhonePrefix_RemoveOnOutgoingCalls { get; set; }

    public bool Main_RestartTimer_Enabled
    {
      get { return m_Main_RestartTimer_Enabled; }
      set
      {
        m_Main_RestartTimer_Enabled = value;
        OnPropertyChanged(() => Main_RestartTimer_Enabled);
      }
    }

    public int Main_RestartTimer_Interval
    {
      get { return m_Main_RestartTimer_Interval; }
      set
      {
        m_Main_RestartTimer_Interval = value;
        OnPropertyChanged(() => Main_RestartTimer_Interval);
      }
    }


    public bool Main_SleepOnLineInit_Enabled
    {
      get { return m_Main_SleepOnLineInit_Enabled; }
      set
      {
        m_Main_SleepOnLineInit_Enabled = value;
        OnPropertyChanged(() => Main_SleepOnLineInit_Enabled);
      }
    }


    public decimal TAPI_SleepOnLineInit
    {
      get { return m_TAPI_SleepOnLineInit; }
      set
      {
        m_TAPI_SleepOnLineInit = value;
        OnPropertyChanged(() => TAPI_SleepOnLineInit);
      }
    }

    /// <summary>
    /// Both retry settings are auto-properties, so changing them calls no OnPropertyChanged. They
    /// default to 0.
    /// </summary>
    public int MaxTapiInitRetries { get; set; }

    public int TapiSleepBeforeTapiInitRetry { get; set; }

    public bool TAPI_IsIncoming_Selected
    {
      get { return m_TAPI_IsIncoming_Selected; }
      set
      {
        m_TAPI_IsIncoming_Selected = value;
        OnPropertyChanged(() => TAPI_IsIncoming_Selected);
      }
    }

    public bool TAPI_IsOutgoing_Selected
    {
      get { return m_TAPI_IsOutgoing_Selected; }
      set
      {
        m_TAPI_IsOutgoing_Selected = value;
        OnPropertyChanged(() => TAPI_IsOutgoing_Selected);
      }
    }

    public bool TAPI_IsBoth_Selected
    {
      get { return m_TAPI_IsBoth_Selected; }
      set
      {
        m_TAPI_IsBoth_Selected = value;
        OnPropertyChanged(() => TAPI_IsBoth_Selected);
      }
    }

    public int TapiInternalNumbersLength
    {
      get { return m_TapiInternalNumbersLength; }
      set
      {
        m_TapiInternalNumbersLength = value;
        OnPropertyChanged(() => TapiInternalNumbersLength);
      }
    }

    /// <summary>
    /// Holds a TapiLineAdapter reference. Nothing here checks that it is one of the entries in
    /// TAPI_AvailableTapiLines.
    /// </summary>
    public TapiLineAdapter TAPI_LineForOutgoingCalls
    {
      get { return m_TAPI_LineForOutgoingCalls; }
      set
      {
        m_TAPI_LineForOutgoingCalls = value;
        OnPropertyChanged(() => TAPI_LineForOutgoingCalls);
      }
    }

    public TapiLineAdapterList TAPI_AvailableTapiLines
    {
      // A null field, whether at start or after the setter was given null, is replaced by a new
      // empty list on read. That replacement calls no OnPropertyChanged.
      get { return m_TAPI_AvailableTapiLines ?? (m_TAPI_AvailableTapiLines = new TapiLineAdapterList()); }
      set
      {
        m_TAPI_AvailableTapiLines = value;
        OnPropertyChanged(() => TAPI_AvailableTapiLines);
      }
    }

    #endregion
  }
}
