/*
 * Holds the statistics view settings as a serializable observable object: a content mode, a start
 * and an end date, and a UseTodayAsEndDate flag. Each setter stores the new value and then raises
 * a change notification for that property, so bound views and listeners see every assignment.
 */
#region Using Directives

using System;
using Jam.Observables;
using SmartCallMonitorApplication.GUI.MainWindow.Statistics;

#endregion

namespace SmartCallMonitorApplication.Core.Settings
{
   [Serializable]
   public class StatisticsSettings : ObservableObject
   {
      #region Member

      private StatisticsContentMode m_StatisticsContentMode;
      private DateTime m_StartDateTime;
      private DateTime m_EndDateTime;
      private bool m_UseTodayAsEndDate;

      #endregion

      #region Properties

      public StatisticsContentMode StatisticsContentMode
      {
         get
         {
            return m_StatisticsContentMode;
         }
         set
         {
            m_StatisticsContentMode = value;
            // The setter does not compare against the old value, so the notification is raised
            // even when the same value is assigned again.
            OnPropertyChanged(() => StatisticsContentMode);
         }
      }

      public DateTime StartDateTime
      {
         get
         {
            return m_StartDateTime;
         }
         set
         {
             m_StartDateTime = value;
             OnPropertyChanged(() => StartDateTime);
         }
      }
      public DateTime EndDateTime
      {
         get
         {
            return m_EndDateTime;
         }
         set
         {
            m_EndDateTime = value;
            OnPropertyChanged(() => EndDateTime);
         }
      }

      public bool UseTodayAsEndDate
      {
         get
         {
            return m_UseTodayAsEndDate;
         }
         set
         {
            // Setting this flag leaves EndDateTime unchanged; the stored end date is kept whatever
            // the flag holds.
            m_UseTodayAsEndDate = value;
            OnPropertyChanged(() => UseTodayAsEndDate);
         }
      }

      #endregion
   }
}
