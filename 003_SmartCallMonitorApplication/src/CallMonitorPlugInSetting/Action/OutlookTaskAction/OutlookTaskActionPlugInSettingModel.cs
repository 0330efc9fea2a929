/*
 * Holds the title, body and reminder flag for a task-creating action plug-in. Each setter stores
 * the value and then passes a lambda naming the property to OnPropertyChanged.
 */
using System;
using Jam.Configuration;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction
{
  public class OutlookTaskActionPlugInSettingModel : ActionPlugInSettingModelBase, IOutlookTaskActionPlugInSetting
  {
    /// <summary>
    /// Title and body start as empty strings rather than null. The reminder flag starts false.
    /// </summary>
    private string m_TaskTitle = string.Empty;
    private string m_TaskBody = string.Empty;

    #region PlugIn settings


    public string TaskTitle
    {
      get { return m_TaskTitle; }
      set { 
        m_TaskTitle = value;
        OnPropertyChanged(() => TaskTitle);
      }
    }

    public string TaskBody
    {
      get { return m_TaskBody; }
      set
      {
        m_TaskBody = value;
        OnPropertyChanged(() => TaskBody);
      }
    }

    private bool m_IsTaskReminderSet;
    public bool IsTaskReminderSet
    {
      get { return m_IsTaskReminderSet; }
      set
      {
        m_IsTaskReminderSet = value;
        OnPropertyChanged(() => IsTaskReminderSet);
      }
    }

    #endregion
  }
}
