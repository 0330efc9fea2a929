/*
 * Abstract base for journal plug-in setting view models. It adds only a self-typed
 * PlugInsInterfaceType property and two constructors, the second passing a description and journal
 * model to CallMonitorPlugInSettingViewModelBase.
 */
namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal
{
  public abstract class JournalPlugInSettingViewModelBase : CallMonitorPlugInSettingViewModelBase, IJournalPlugInSettingBase
  {
    #region Properties

    /// <summary>
    /// ViewModel Interface
    /// </summary>
    public JournalPlugInSettingViewModelBase PlugInsInterfaceType { get; set; }

    #endregion
    #region Ctor
    protected JournalPlugInSettingViewModelBase()
    { }

    /// <summary>
    /// Constructor, set values for view  
    /// </summary>
    protected JournalPlugInSettingViewModelBase(string pListDescription, JournalPlugInSettingModelBase pModel)
      : base(pListDescription, pModel)
    { }

    #endregion
  }
}
