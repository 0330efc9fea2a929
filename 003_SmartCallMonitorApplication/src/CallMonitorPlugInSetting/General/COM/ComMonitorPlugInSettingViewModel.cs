/*
 * Settings view model for a COM-port monitor plug-in. It wraps a ComMonitorPlugInSettingModel held
 * in the base's m_Model and forwards COM_Port and COM_InitalisationString to it, raising change
 * notifications only when a value differs. LoadData fills the section texts and the fixed lists
 * the user picks from. The string indexer validates the two settings by name, IsValid combines
 * those results, and SanitizeData turns the plug-in off.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM
{
  public class ComMonitorPlugInSettingViewModel : GeneralPlugInSettingViewModelBase, IComMonitorPlugInSetting
  {
    #region Fields

    private List<string> m_ComPortPortList;
    private List<string> m_ModemInitalisationStringList;

    #endregion
    #region Properties

    /// <summary>
    /// Available COM ports
    /// </summary>
    public List<string> ComPortPortList
    {
      get { return m_ComPortPortList; }
      set
      {
        // Lists compare by reference, so assigning the same instance raises no notification even
        // if its contents changed.
        if (m_ComPortPortList == value) return;
        m_ComPortPortList = value;
        OnPropertyChanged(() => ComPortPortList);
      }
    }
    /// <summary>
    /// COM Port to be used
    /// </summary>
    public string COM_Port
    {
      // The cast throws InvalidCastException if m_Model holds another model type; both
      // constructors only accept ComMonitorPlugInSettingModel.
      get { return ((ComMonitorPlugInSettingModel)m_Model).COM_Port; }
      set
      {
        // String equality compares text, so writing the same value again raises no notification.
        if (((ComMonitorPlugInSettingModel)m_Model).COM_Port == value) return;
        ((ComMonitorPlugInSettingModel)m_Model).COM_Port = value;
        OnPropertyChanged(() => COM_Port);
      }
    }
    /// <summary>
    /// paramaters for initalisation of MODEM
    /// </summary>
    public List<string> ModemInitalisationStringList
    {
      get { return m_ModemInitalisationStringList; }
      set
      {
        if (m_ModemInitalisationStringList == value) return;
        m_ModemInitalisationStringList = value;
        OnPropertyChanged(() => ModemInitalisationStringList);
      }
    }
    /// <summary>
    /// COM Initialisation string setting
    /// </summary>
    public string COM_InitalisationString
    {
      get { return ((ComMonitorPlugInSettingModel)m_Model).COM_InitalisationString; }
      set
      {
        if (((ComMonitorPlugInSettingModel)m_Model).COM_InitalisationString == value) return;
        ((ComMonitorPlugInSettingModel)m_Model).COM_InitalisationString = value;
        OnPropertyChanged(() => COM_InitalisationString);
      }
    }

    /// <summary>
    /// Constructor, set values for view  
    /// </summary>
    public ComMonitorPlugInSettingViewModel(string pListDescription, ComMonitorPlugInSettingModel pModel)
      : base(pListDescription, pModel)
    { }
    /// <summary>
    /// Constructor, init with default value
    /// </summary>
    public ComMonitorPlugInSettingViewModel(ComMonitorPlugInSettingModel pModel)
      : this(SettingsResources.ComMonitorPlugInSetting_ClassDescription, pModel)
    { }

    /// <summary>
    /// Load data for view
    /// </summary>
    protected override void LoadData()
    {
      SectionDescriptionVisability = true;
      SectionDescription = SettingsResources.ComMonitorPlugInSetting_SectionDescription;

      IsCheckedDescription = SettingsResources.ComMonitorPlugInSetting_IsCheckedDescription;
      // A new list instance is built on each call, so the setter always notifies when LoadData
      // runs.
      ComPortPortList =
        new List<string>
        {
          "COM2",
          "COM5",
          "COM7"
        };

      // Offered as choices only; the chosen text is stored through COM_InitalisationString.
      ModemInitalisationStringList =
        new List<string>
        {
          "AT+CLIP=1",
          "AT#CID=1"
        };
    }

    #endregion    
    #region Methods


    #region Public Methods

    #region IComMonitorPlugInSetting

    /// <summary>
    /// ViewModel Interface
    /// </summary>
    public IComMonitorPlugInSetting PlugInsInterfaceType { get; set; }

    #endregion

    #region IDataErrorInfo

    /// <summary>
    /// ViewModel Validation
    /// </summary>
    public override bool IsValid()
    {
      // Both checks must return null; for example, an empty COM_Port yields a message and makes
      // this false.
      return this["COM_Port"] == null &&
             this["COM_InitalisationString"] == null;
    }

    #endregion


    #endregion

    #region Protected Methods

    /// <summary>
    /// Sanitize specific data
    /// </summary>
    protected override void SanitizeData()
    {
      // Only the activation flag is reset; the port and initialisation string keep their values.
      m_Model.IsPlugInSettingActivated = false;
    }

    #endregion

    #region Private Methods

    #endregion


    #endregion

    #region Validation

    public override string this[string pName]
    {
      get
      {
        // Cases must match the property names exactly as strings, and any other name returns null,
        // meaning no error.
        switch (pName)
        {
          case "COM_Port":
            return ViewModelValidation.ValidateEmptyText(COM_Port);
          case "COM_InitalisationString":
            return ViewModelValidation.ValidateEmptyText(COM_InitalisationString);
          default:
            return null;
        }
      }
    }
    #endregion
  }
}
