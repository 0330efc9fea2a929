/*
 * Wraps a TAPI line as a serializable, observable settings record. Name, LineNumber and
 * PermanentId are read live from the attached line when one is present; otherwise they come from
 * stored values, so an adapter deserialized without a line still reports them. Monitoring and
 * Using are user flags that raise property-change notifications and their own events carrying the
 * line. Reading Status hooks the line's events once, after which line changes re-raise Status and
 * DetailedInfo notifications. Equality and hashing rest on PermanentId alone.
 */
using System;
using JulMar.Atapi;
using Jam.Observables;
using System.Linq.Expressions;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.CallMonitorControl
{
  /// <summary>
  /// Klasse für die Speicherung der TapiLine Einstellungen
  /// </summary>
  [Serializable()]
  [XmlType("TapiLineAdapter")]
  public class TapiLineAdapter : ObservableObject
  {
    #region Fields

    /// <summary>
    /// The handler references are kept so that Status subscribes to the line only once per adapter.
    /// They are excluded from serialization, together with the line itself.
    /// </summary>
    [NonSerialized()]
    private EventHandler<LineInfoChangeEventArgs> m_LineChangedHandler;
    [NonSerialized()]
    private EventHandler<CallStateEventArgs> m_TapiLine_CallStateChangedHandler;
    private string m_Description;
    private Int32 m_PermanentId;
    [NonSerialized()]
    private TapiLine m_TapiLine;
    private string m_Name;
    private String m_LineNumber;
    /// <summary>
    /// Both flags start true, so an adapter created without stored values is monitored and used.
    /// </summary>
    private Boolean m_Monitoring = true;
    private Boolean m_Using = true;

    #endregion

    #region Constructors

    /// <summary>
    /// Default Konstruktor
    /// </summary>
    /// <param name="pTapiLine">TapiLine Object, z.B. von TapiManager.TapiDevice.GetLine</param>
    public TapiLineAdapter(TapiLine pTapiLine)
    {
      m_TapiLine = pTapiLine;
    }

    /// <summary>
    /// Konstruktor für Serialisierung benötigt
    /// </summary>
    public TapiLineAdapter()
    {

    }
    #endregion

    #region Methods

    /// <summary>
    /// Builds a copy through the parameterless constructor, reading values through the getters so
    /// that live line data is captured. The clone shares the same TapiLine object but gets no event
    /// subscribers and no line handlers. Fields are set directly, so no notifications are raised.
    /// </summary>
    public TapiLineAdapter CloneAdapter()
    {
      TapiLineAdapter clone = new TapiLineAdapter();
      clone.m_Description = this.Description;
      clone.m_PermanentId = this.PermanentId;
      clone.m_TapiLine = this.TapiLine;
      clone.m_LineNumber = this.LineNumber;
      clone.m_Monitoring = this.Monitoring;
      clone.m_Using = this.Using;
      clone.m_Name = this.Name;
      return clone;
    }
    #endregion

    #region Properties

    #region Events

    [field: NonSerialized()]
    public event EventHandler<CallPluginWrapper.MonitorControlEventArgs.MonitoringChangedEventArgs> MonitoringChanged = null;
    [field: NonSerialized()]
    public event EventHandler<CallPluginWrapper.MonitorControlEventArgs.UsingChangedEventArgs> UsingChanged = null;

    #endregion

    /// <summary>
    /// Gets or sets the Description
    /// </summary>
    public string Description
    {
      get
      {
        return m_Description;
      }
      set
      {
        m_Description = value;
        OnPropertyChanged(() => Description);
      }
    }

    /// <summary>
    /// Gets or sets the PermanentId
    /// </summary>
    public Int32 PermanentId
    {
      get
      {        
        // Refreshes the stored id from the line on every read, which keeps it ready for
        // serialization. Without a line, the last stored or deserialized id is returned.
        if(m_TapiLine != null)
          m_PermanentId = m_TapiLine.PermanentId;
        return m_PermanentId;
      }
      set
      {
        m_PermanentId = value;
        OnPropertyChanged(() => PermanentId);
      }
    }

    /// <summary>
    /// Gets or sets the DeviceTapiLine
    /// </summary>
    [XmlIgnore()]
    public TapiLine TapiLine
    {
      get
      {
        return m_TapiLine;
      }
      set
      {
        m_TapiLine = value;
      }
    }

    /// <summary>
    /// Gets or sets the Name
    /// </summary>
    public string Name
    {
      get
      {
        if(m_TapiLine != null)
          m_Name = m_TapiLine.Name ?? String.Empty;
        return m_Name;
      }
      set
      {
        m_Name = value;
        OnPropertyChanged(() => Name);
      }
    }

    /// <summary>
    /// Gets or sets the LineNumbers 
    /// </summary>
    public String LineNumber
    {
      get
      {
        // Only the first address counts. If the line has no addresses, the previously stored
        // number is kept.
        if(m_TapiLine != null)
          if((m_TapiLine.Addresses != null) && (m_TapiLine.Addresses.Length > 0))
            m_LineNumber = m_TapiLine.Addresses[0].Address;
        return m_LineNumber;
      }
      set
      {
        m_LineNumber = value;
        OnPropertyChanged(() => LineNumber);
      }
    }

    /// <summary>
    /// Gets or sets the Monitoring
    /// </summary>
    public Boolean Monitoring
    {
      get
      {
        return m_Monitoring;
      }
      set
      {
        // Setting an unchanged value raises nothing. Status and DetailedInfo depend on Monitoring,
        // so their bindings are refreshed as well.
        if(m_Monitoring != value)
        {
          m_Monitoring = value;
          OnPropertyChanged(() => Monitoring);
          OnPropertyChanged(() => Status);
          OnPropertyChanged(() => DetailedInfo);
          if(MonitoringChanged != null)
            MonitoringChanged(this, new CallPluginWrapper.MonitorControlEventArgs.MonitoringChangedEventArgs(m_TapiLine, value));
        }
      }
    }

    /// <summary>
    /// Kennung wird gewertet oder nicht
    /// </summary>
    public Boolean Using
    {
      get
      {
        return m_Using;
      }
      set
      {
        if(value != m_Using)
        {
          // The event fires before the field is updated, so handlers that read Using still see the
          // old value. The property-change notification below fires on every set, even when the
          // value is unchanged.
          if(UsingChanged != null)
            UsingChanged(this, new CallPluginWrapper.MonitorControlEventArgs.UsingChangedEventArgs(m_TapiLine, value));
          m_Using = value;
        }
        OnPropertyChanged(() => Using);
      }
    }

    /// <summary>
    /// Gets the Status
    /// </summary>
    public Boolean Status
    {
      get
      {
        if(!Monitoring)
          return false;
        
        if(m_TapiLine == null)
          return false;
        if(m_TapiLine.Status == null)
          return false;

        // The first read of Status attaches both handlers; from then on, Changed events from the
        // line come back as Status and DetailedInfo notifications.
        if(m_LineChangedHandler == null)
        {
          m_LineChangedHandler = new EventHandler<LineInfoChangeEventArgs>(TapiLine_Changed);
          m_TapiLine.Changed += m_LineChangedHandler;
        }

        if(m_TapiLine_CallStateChangedHandler == null)
        {
          m_TapiLine_CallStateChangedHandler = new EventHandler<CallStateEventArgs>(TapiLineCallStateChanged);
          m_TapiLine.CallStateChanged += m_TapiLine_CallStateChangedHandler;
        }

        // For example, with one active call GetCalls returns length 1 and Status is false
        // (occupied); with zero calls it is true (free).
        return m_TapiLine.GetCalls().Length == 0;
      }
    }

    /// <summary>
    /// Gets the detailed Info
    /// </summary>
    public string DetailedInfo
    {
      get
      {
        if(!Monitoring)
          return Resources.LineNotMonitoring;

        // Without a line, the adapter reports the line as available whenever monitoring is on.
        if(m_TapiLine != null)
          if(m_TapiLine.GetCalls().Length > 0)
            return Resources.LineOccupied;
        return Resources.LineAvailable;
      }
    }

    #endregion

    #region Event Methods

    private void TapiLineCallStateChanged(Object pSender, CallStateEventArgs pE)
    {

    }

    private void TapiLine_Changed(Object pSender, LineInfoChangeEventArgs pE)
    {
      OnPropertyChanged(() => Status);
      OnPropertyChanged(() => DetailedInfo);
    }

    #endregion

    #region Overridden methods

    /// <summary>
    /// Two adapters are equal when their PermanentId matches, whatever their flags or name. Reading
    /// PermanentId may first refresh it from the line, and GetHashCode uses the same id so that
    /// hashing stays consistent with Equals.
    /// </summary>
    public override bool Equals(object obj)
    {
      TapiLineAdapter other = obj as TapiLineAdapter;
      if(other == null)
        return false;
      return PermanentId == other.PermanentId;
    }

    public override int GetHashCode()
    {
      return PermanentId;
    }
    #endregion
  }
}
