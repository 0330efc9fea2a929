/*
 * Turns the repository's calls into chart points for a statistics view. Calls are first filtered
 * by a start and end date held in the statistics settings, then mapped to points in one of four
 * content modes: call count, count by direction, call duration, or duration per line. The four
 * mode flags work like radio buttons: setting one to true runs SetButtonContentMode, which clears
 * the others, sets the axis title and label style, and rebuilds SeriesData by blocking on a
 * parallel task. Changing either date rebuilds the series for the current mode, and the chart's
 * draw-event commands show values as durations in the two duration modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Jam.Observables;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.CollectionListView;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using static SmartCallMonitorApplication.Models.CallInfo;
using SmartCallMonitorApplication.Properties;
using DevExpress.Xpf.Charts;

namespace SmartCallMonitorApplication.GUI.MainWindow.Statistics
{
  public class StatisticsViewModel : BaseListViewModel<CallAdapter, Call>
  {
    #region Fields

    /// <summary>
    /// Chart points for the current mode, one point per filtered call; replaced as a whole on each
    /// rebuild, never edited in place.
    /// </summary>
    private List<SeriesPointData> m_SeriesData;
    private bool m_StatisticsDefaultMode;
    private bool m_StatisticsDirectionMode;
    private bool m_StatisticsCallDurationMode;
    private bool m_StatisticsLineDurationMode;
    private string m_XAxisTitle;
    private string m_YAxisTitle;
    private bool m_ExportInitialized;
    private bool m_DisplayTimeLabels;
    /// <summary>
    /// Set to true when SetButtonContentMode starts a rebuild and back to false by the SeriesData
    /// setter once the new list is assigned.
    /// </summary>
    private bool m_SeriesDataRefreshing;
    private ICommand m_CreateCustomLabelCommand;
    private ICommand m_CreateCustomCrosshairCommand;
    private ICommand m_LoadedCommand;

    #endregion

    #region Design-Data

    /// <summary>
    /// Designer-only sample: 100 points at 0 to 22 whole hours after the current time, with values
    /// 0 to 999. Each read builds a new random list.
    /// </summary>
    private List<SeriesPointData> SeriesDesignData
    {
      get
      {
        var dataList = new List<SeriesPointData>();
        var rnd = new Random();
        var day = DateTime.Now;
        for (var i = 0; i < 100; i++)
        {
          var time = day.AddHours(rnd.Next(0, 23));
          dataList.Add(new SeriesPointData { Time = time, Value = rnd.Next(0, 1000), SeriesName = "Calls" });
        }
        return dataList;
      }
    }

    #endregion

    #region PropertyBindings

    public List<SeriesPointData> SeriesData
    {
      get { return ObservableObject.IsInDesignMode ? SeriesDesignData : m_SeriesData; }
      // Assigning this is the last step of every rebuild, so it also hides the loading decorator
      // and clears the refreshing flag.
      set
      {
        m_SeriesData = value;
        OnPropertyChanged(() => SeriesData);
        VisibilityManager.Instance.LoadingDecoratorVisible = false;
        SeriesDataRefreshing = false;
      }
    }

    public StatisticsContentMode ContentMode
    {
      // Reads and writes the settings object instead of a field, so the current mode lives in the
      // statistics settings.
      get { return Properties.Settings.Default.StatisticsSettings.StatisticsContentMode; }
      set
      {
        Properties.Settings.Default.StatisticsSettings.StatisticsContentMode = value;
        OnPropertyChanged(() => ContentMode);
      }
    }

    public bool StatisticsDefaultMode
    {
      get { return m_StatisticsDefaultMode; }
      // Only a true value triggers a rebuild. SetButtonContentMode sets the other flags to false,
      // and false never recurses.
      set
      {
        m_StatisticsDefaultMode = value;
        if (m_StatisticsDefaultMode)
          SetButtonContentMode(StatisticsContentMode.Default);
        OnPropertyChanged(() => StatisticsDefaultMode);
      }
    }

    public bool StatisticsDirectionMode
    {
      get { return m_StatisticsDirectionMode; }
      set
      {
        m_StatisticsDirectionMode = value;
        if (m_StatisticsDirectionMode)
          SetButtonContentMode(StatisticsContentMode.CallDirection);
        OnPropertyChanged(() => StatisticsDirectionMode);
      }
    }

    public bool StatisticsCallDurationMode
    {
      get { return m_StatisticsCallDurationMode; }
      set
      {
        m_StatisticsCallDurationMode = value;
        if (m_StatisticsCallDurationMode)
          SetButtonContentMode(StatisticsContentMode.CallDuration);
        OnPropertyChanged(() => StatisticsCallDurationMode);
      }
    }

    public bool StatisticsLineDurationMode
    {
      get { return m_StatisticsLineDurationMode; }
      set
      {
        m_StatisticsLineDurationMode = value;
        if (m_StatisticsLineDurationMode)
          SetButtonContentMode(StatisticsContentMode.LineDuration);
        OnPropertyChanged(() => StatisticsLineDurationMode);
      }
    }

    public bool SeriesDataRefreshing
    {
      get { return m_SeriesDataRefreshing; }
      set
      {
        m_SeriesDataRefreshing = value;
        OnPropertyChanged(() => SeriesDataRefreshing);
      }
    }

    public string XAxisTitle
    {
      get { return m_XAxisTitle; }
      set
        {
          m_XAxisTitle = value;
          OnPropertyChanged(() => XAxisTitle);
        }
    }

    public string YAxisTitle
    {
        get { return m_YAxisTitle; }
        set
        {
          m_YAxisTitle = value;
          OnPropertyChanged(() => YAxisTitle);
        }
    }


    public bool DisplayTimeLabels
    {
      get { return m_DisplayTimeLabels; }
      set
      {
        m_DisplayTimeLabels = value;
        OnPropertyChanged(() => DisplayTimeLabels);
      }
    }

    public bool ExportInitialized
    {
      get { return m_ExportInitialized; }
      set
      {
        m_ExportInitialized = value;
        OnPropertyChanged(() => ExportInitialized);
      }
    }

    #endregion

    #region Commands

    public ICommand ExportChartCommand
    {
      get { return ExportManager.ExportChartControlCommand; }
    }

    #endregion

    #region Filter by DateTime

    public DateTime StartDateTime
    {
      get { return Properties.Settings.Default.StatisticsSettings.StartDateTime; }
      // An unchanged value returns early, which avoids a needless rebuild.
      set
      {
        if (value == Properties.Settings.Default.StatisticsSettings.StartDateTime)
          return;
        // The end is moved forward first so that start never ends up after end.
        if (value > EndDateTime)
          EndDateTime = value;
        Properties.Settings.Default.StatisticsSettings.StartDateTime = value;
        OnPropertyChanged(() => StartDateTime);
        SetButtonContentMode(ContentMode);
      }
    }

    public DateTime EndDateTime
    {
      // The stored end is an exclusive bound one day after the date shown. A stored midnight at
      // the start of day D+1 reads back as D. Subtract throws ArgumentOutOfRangeException, which
      // derives from ArgumentException, when no day can be taken off; the raw value is returned in
      // that case.
      get
      {
        try
        {
          return Properties.Settings.Default.StatisticsSettings.EndDateTime.Subtract(TimeSpan.FromDays(1));
        }
        catch (ArgumentException)
        {
          return Properties.Settings.Default.StatisticsSettings.EndDateTime;
        }
      }
      set
      {
        // Adds the same one-day offset that the getter removes, so re-entering the shown date is
        // ignored.
        if (value.AddDays(1) == Properties.Settings.Default.StatisticsSettings.EndDateTime)
          return;
        if (value < StartDateTime)
          StartDateTime = value;
        // Records whether the user picked today, so the constructor can move the end date to the
        // current day on a later start.
        Properties.Settings.Default.StatisticsSettings.UseTodayAsEndDate = value.Date == DateTime.Today;
        Properties.Settings.Default.StatisticsSettings.EndDateTime = value.AddDays(1);
        OnPropertyChanged(() => EndDateTime);
        SetButtonContentMode(ContentMode);
      }
    }

    #endregion

    #region Construction

    /// <summary>
    /// With no stored settings, it creates them and takes the date range from the earliest and
    /// latest call start times, or from now if there are no calls. Otherwise it restores the saved
    /// mode and dates. Each date assignment that changes a value runs SetButtonContentMode.
    /// </summary>
    public StatisticsViewModel(DataRepository pDataRepository)
      : base(pDataRepository)
    {
      if (Properties.Settings.Default.StatisticsSettings == null)
      {
        Properties.Settings.Default.StatisticsSettings = new Core.Settings.StatisticsSettings();
        ContentMode = StatisticsContentMode.Default;
        if (DataRepository.Calls.Count > 0)
        {
          StartDateTime = DataRepository.Calls.Min(c => c.CallInfo.StartTime);
          EndDateTime = DataRepository.Calls.Max(c => c.CallInfo.StartTime);
        }
        else
        {
          // The chained assignment sets EndDateTime first, then StartDateTime to the same instant.
          StartDateTime = EndDateTime = DateTime.Now;
        }
      }
      else
      {
        ContentMode = Properties.Settings.Default.StatisticsSettings.StatisticsContentMode;
        StartDateTime = Properties.Settings.Default.StatisticsSettings.StartDateTime;
        // When today is not in use, this assigns EndDateTime to itself, and the setter returns
        // early because the value is unchanged.
        EndDateTime = Properties.Settings.Default.StatisticsSettings.UseTodayAsEndDate ? DateTime.Today : EndDateTime;
      }
      // Only raises a change notification for SeriesData. The list itself is rebuilt only by
      // SetButtonContentMode.
      DataRepository.CallAdded += (sender, args) => OnPropertyChanged(() => SeriesData);
      // Sets the flag that matches the stored mode so its toggle appears selected; that flag's
      // setter already runs SetButtonContentMode for the mode.
      SetButtonContentModeFirstStart(ContentMode);
      SetButtonContentMode(ContentMode);
    }

    #region Generate series data

    /// <summary>
    /// Start is inclusive and end runs up to and including the stored exclusive bound. With day D
    /// shown as the end, a call starting at exactly midnight of D+1 is still included. The query is
    /// lazy and re-reads the repository on each enumeration.
    /// </summary>
    private IEnumerable<Call> FilterDataByDate()
    {
      return DataRepository.Calls.Where(call => call.CallInfo.StartTime >= StartDateTime
        && call.CallInfo.StartTime <= EndDateTime.AddDays(1));
    }

    /// <summary>
    /// One point of value 1 per call, named with the default label.
    /// </summary>
    private void GenerateDefaultSeriesData()
    {
      // Result blocks the caller until the task finishes, so SeriesData is assigned on the calling
      // thread after all points exist.
      SeriesData = Task.Run(() =>
        {
          var seriesData = new List<SeriesPointData>();
          var filteredData = FilterDataByDate();
          // Points are added from several threads, so the list order does not follow call order.
          // The lock is required because List is not thread-safe.
          Parallel.ForEach(filteredData, call =>
          {
            lock (seriesData)
              seriesData.Add(new SeriesPointData
              {
                Time = call.CallInfo.StartTime,
                Value = 1,
                SeriesName = Resources.Statistics_DefaultModeLabel,
              });
          });
          return seriesData;
        }).Result;
    }

    private void GenerateInboundOutboundSeriesData()
    {
      SeriesData = Task.Run(() =>
        {
          var seriesData = new List<SeriesPointData>();
          var filteredData = FilterDataByDate();
          // Calls are grouped by direction. Only Outgoing and Incoming groups produce points; any
          // other direction falls through the switch and is left out.
          var groupedCalld = filteredData.GroupBy(call => call.CallInfo.Direction).ToList();
          // Each group is handled on its own worker, and every add still takes the shared list's
          // lock.
          Parallel.ForEach(groupedCalld, group =>
          {
            switch (group.Key)
            {
              case CallDirection.Outgoing:
                group.ToList().ForEach(call =>
                {
                  lock (seriesData)
                    seriesData.Add(new SeriesPointData
                    {
                      Time = call.CallInfo.StartTime,
                      Value = 1,
                      SeriesName = Resources.Statistics_OutgoingLabel,
                    });
                });
                break;
              case CallDirection.Incoming:
                group.ToList().ForEach(call =>
                {
                  lock (seriesData)
                    seriesData.Add(new SeriesPointData
                    {
                      Time = call.CallInfo.StartTime,
                      Value = 1,
                      SeriesName = Resources.Statistics_IncomingLabel,
                    });
                });
                break;
            }
          });
          return seriesData;
        }).Result;
    }

    private void GenerateCallDurationSeriesData()
    {
      SeriesData = Task.Run(() =>
        {
          var seriesData = new List<SeriesPointData>();
          var filteredData = FilterDataByDate();
          Parallel.ForEach(filteredData, call =>
          {
            // Duration is read as ticks and the value is truncated to whole seconds. For example,
            // 15,000,000 ticks is 1.5 s, which gives the value 1.
            var time = new TimeSpan(call.CallInfo.Duration);
            lock (seriesData)
              seriesData.Add(new SeriesPointData
              {
                Time = call.CallInfo.StartTime,
                Value = (long)time.TotalSeconds,
                SeriesName = Resources.Statistics_DurationLabel,
              });
          });

          return seriesData;
        }).Result;
    }

    /// <summary>
    /// Same as the call-duration points, but each point is named after its line, so the chart gets
    /// one series per line name.
    /// </summary>
    private void GenerateLineDurationData()
    {
      SeriesData = Task.Run(() =>
      {
        var seriesData = new List<SeriesPointData>();
        var filteredData = FilterDataByDate();
        Parallel.ForEach(filteredData, call =>
        {
          var time = new TimeSpan(call.CallInfo.Duration);
          lock (seriesData)
            seriesData.Add(new SeriesPointData
            {
              Time = call.CallInfo.StartTime,
              Value = (long)time.TotalSeconds,
              SeriesName = call.CallInfo.LineName,
            });
        });

        return seriesData;
      }).Result;
    }

    /// <summary>
    /// Marks a rebuild as running, stores the mode, turns off the other mode flags, sets the Y-axis
    /// title and whether time labels are shown, then regenerates the points. For an unrecognised
    /// mode it only writes a debug line, so SeriesData is not assigned and the refreshing flag and
    /// loading decorator stay on.
    /// </summary>
    private void SetButtonContentMode(StatisticsContentMode pContentMode)
    {
      SeriesDataRefreshing = true;
      VisibilityManager.Instance.LoadingDecoratorVisible = true;
      ContentMode = pContentMode;

      switch (pContentMode)
      {
        default:
          DebugHelper.WriteLine("Not a valid content mode selected.");
          break;
        case StatisticsContentMode.Default:
          StatisticsDirectionMode = false;
          StatisticsCallDurationMode = false;
          StatisticsLineDurationMode = false;
          YAxisTitle = Resources.Statistics_CallNumberChartTitle;
          DisplayTimeLabels = false;
          GenerateDefaultSeriesData();
          break;
        case StatisticsContentMode.CallDirection:
          StatisticsDefaultMode = false;
          StatisticsCallDurationMode = false;
          StatisticsLineDurationMode = false;
          YAxisTitle = Resources.Statistics_CallNumberChartTitle;
          DisplayTimeLabels = false;
          GenerateInboundOutboundSeriesData();
          break;
        case StatisticsContentMode.CallDuration:
          StatisticsDefaultMode = false;
          StatisticsDirectionMode = false;
          StatisticsLineDurationMode = false;
          YAxisTitle = Resources.Statistics_CallDurationChartTitle;
          DisplayTimeLabels = true;
          GenerateCallDurationSeriesData();
          break;
        case StatisticsContentMode.LineDuration:
          StatisticsDefaultMode = false;
          StatisticsDirectionMode = false;
          StatisticsCallDurationMode = false;
          YAxisTitle = Resources.Statistics_CallDurationChartTitle;
          DisplayTimeLabels = true;
          GenerateLineDurationData();
          break;
      }
    }

    /// <summary>
    /// Sets only the flag for the given mode. Its setter then runs SetButtonContentMode for that
    /// mode.
    /// </summary>
    private void SetButtonContentModeFirstStart(StatisticsContentMode pContentMode)
    {
      switch (pContentMode)
      {
        default:
          DebugHelper.WriteLine("Not a valid content mode selected.");
          break;
        case StatisticsContentMode.Default:
          StatisticsDefaultMode = true;
          break;
        case StatisticsContentMode.CallDirection:
          StatisticsDirectionMode = true;
          break;
        case StatisticsContentMode.CallDuration:
          StatisticsCallDurationMode = true;
          break;
        case StatisticsContentMode.LineDuration:
          StatisticsLineDurationMode = true;
          break;
      }
    }

    #endregion

    #endregion

    #region DelegateCommands

    /// <summary>
    /// In the duration modes, the point value in seconds is shown as a TimeSpan; for example, 125
    /// becomes 00:02:05. Other modes keep the chart's own label.
    /// </summary>
    private void ExecuteCreateCustomLabelCommand(CustomDrawSeriesPointEventArgs pEventArgs)
    {
      if (ContentMode == StatisticsContentMode.CallDuration || ContentMode == StatisticsContentMode.LineDuration)
      {
        dynamic time = TimeSpan.FromSeconds(pEventArgs.SeriesPoint.Value);
        pEventArgs.LabelText = time.ToString();
      }
    }

    /// <summary>
    /// In the duration modes, the axis label and each element label are rewritten as durations,
    /// with the label prefixed by the series display name. In every mode, the group header shows
    /// the first element's date and time in the general "G" format, or an empty string if that
    /// element is null.
    /// </summary>
    private void ExecuteCreateCustomCrosshairCommand(CustomDrawCrosshairEventArgs pEventArgs)
    {
      if (ContentMode == StatisticsContentMode.CallDuration || ContentMode == StatisticsContentMode.LineDuration)
      {
        pEventArgs.CrosshairElementGroups.ForEach((group) =>
          {
            foreach (CrosshairElement element in group.CrosshairElements)
            {
              element.AxisLabelElement.Text = TimeSpan.FromSeconds(element.SeriesPoint.Value).ToString();
              element.LabelElement.Text = string.Format("{0}: {1}", element.SeriesPoint.Series.DisplayName, TimeSpan.FromSeconds(element.SeriesPoint.Value));
            }

            group.HeaderElement.Text = group.CrosshairElements[0] != null ? group.CrosshairElements[0].SeriesPoint.DateTimeArgument.ToString("G") : "";
          });
      }
      else
      {
        pEventArgs.CrosshairElementGroups.ForEach(group =>
          group.HeaderElement.Text = group.CrosshairElements[0] != null
          ? group.CrosshairElements[0].SeriesPoint.DateTimeArgument.ToString("G")
          : "");
      }
    }

    /// <summary>
    /// Runs once the chart has loaded. It marks export as ready and re-raises ExportChartCommand so
    /// that bindings read the command again.
    /// </summary>
    private void ExecuteLoadedCommand()
    {
      ExportInitialized = true;
      OnPropertyChanged(() => ExportChartCommand);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each command is created on first read and then cached, so bindings always get the same
    /// instance.
    /// </summary>
    public ICommand CreateCustomLabelCommand
    {
      get { return m_CreateCustomLabelCommand ?? (m_CreateCustomLabelCommand = new DelegateCommand<CustomDrawSeriesPointEventArgs>(ExecuteCreateCustomLabelCommand)); }
    }

    public ICommand CreateCustomCrosshairCommand
    {
      get { return m_CreateCustomCrosshairCommand ?? (m_CreateCustomCrosshairCommand = new DelegateCommand<CustomDrawCrosshairEventArgs>(ExecuteCreateCustomCrosshairCommand)); }
    }

    public ICommand LoadedCommand
    {
      get { return m_LoadedCommand ?? (m_LoadedCommand = new DelegateCommand(ExecuteLoadedCommand)); }
    }

    #endregion
  }
}
