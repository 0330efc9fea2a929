/*
 * Checks how the statistics view model turns a stored call journal into chart points. Each test
 * writes a journal through one DataRepository, saves it, and opens a second repository that reads
 * it back. It then builds the view model with its stored settings cleared. Setting a mode property
 * recomputes SeriesData, so each assertion reads the series of the mode just set. The date-range
 * tests rely on the end day being counted in full and on a later start pushing the end forward.
 */
using System;
using System.Linq;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.GUI.MainWindow.Statistics;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Properties;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The statistics series: the chart's points are generated from the journal's calls in the
    /// chosen date range, by time, direction, call duration or line.
    /// </summary>
    public class StatisticsSeriesTests
    {
        #region Fields

        /// <summary>
        /// Fixed day for every journal call: tests add hours to it for start times and use its
        /// Date, midnight, as a range bound.
        /// </summary>
        private static readonly DateTime cDay = new DateTime(2024, 3, 5);

        #endregion

        #region Helpers

        /// <summary>
        /// A journal of three calls on one day: two incoming on line 1 (60 s and 90 s) and one
        /// outgoing on line 2 (30 s).
        /// </summary>
        private static DataRepository RepositoryWithJournal()
        {
            ProgramEnvironment.Prepare();
            var previousRun = new DataRepository();
            // Calls and contacts are cleared first so entries stored by earlier tests do not add
            // points to the chart.
            previousRun.Calls.Clear();
            previousRun.Contacts.Clear();
            previousRun.Calls.Add(CallOn("Line 1", cDay.AddHours(9), CallInfo.CallDirection.Incoming, 60));
            previousRun.Calls.Add(CallOn("Line 1", cDay.AddHours(11), CallInfo.CallDirection.Incoming, 90));
            previousRun.Calls.Add(CallOn("Line 2", cDay.AddHours(15), CallInfo.CallDirection.Outgoing, 30));
            // Both lists are saved, so the stored journal holds exactly these three calls.
            previousRun.SaveCallsPersistent();
            previousRun.SaveContactsPersistent();

            // A fresh repository loads what was saved, so the view model sees the journal as read
            // back from storage rather than the lists built above.
            return new DataRepository();
        }

        private static Call CallOn(string pLineName, DateTime pStart, CallInfo.CallDirection pDirection, int pSeconds)
        {
            Call call = TestData.NewCall("0301234567", pStart);
            call.CallInfo.LineName = pLineName;
            call.CallInfo.Direction = pDirection;
            // Duration is held in ticks, so 60 s is 600,000,000 ticks; the duration modes report
            // it in seconds, as the assertions on 30, 60 and 90 show.
            call.CallInfo.Duration = TimeSpan.FromSeconds(pSeconds).Ticks;
            return call;
        }

        /// <summary>
        /// The statistics view as the program opens it on the first start (no stored statistics
        /// settings), with the main window's visibility manager in place.
        /// </summary>
        private static StatisticsViewModel OpenStatistics(DataRepository pRepository)
        {
            new VisibilityManager();
            // Clearing the stored statistics settings makes every view model from this helper
            // start with the first-start defaults instead of a range saved by an earlier test.
            Settings.Default.StatisticsSettings = null;
            return new StatisticsViewModel(pRepository);
        }

        #endregion

        #region Job

        [Fact]
        public void ChartShowsOnePointPerCallOfTheJournalAndItsDirectionsDurationsAndLines()
        {
            StatisticsViewModel statistics = OpenStatistics(RepositoryWithJournal());

            // With no stored settings the range opens on the first call at 9:00 and ends on the
            // last one at 15:00.
            Assert.Equal(cDay.AddHours(9), statistics.StartDateTime);
            Assert.Equal(cDay.AddHours(15), statistics.EndDateTime);
            Assert.Equal(StatisticsContentMode.Default, statistics.ContentMode);
            Assert.Equal(3, statistics.SeriesData.Count);
            // Default mode gives one point of value 1 per call.
            Assert.All(statistics.SeriesData, pPoint => Assert.Equal(1, pPoint.Value));

            statistics.StatisticsDirectionMode = true;
            Assert.Equal(2, statistics.SeriesData.Count(pPoint => pPoint.SeriesName == Resources.Statistics_IncomingLabel));
            Assert.Equal(1, statistics.SeriesData.Count(pPoint => pPoint.SeriesName == Resources.Statistics_OutgoingLabel));

            statistics.StatisticsCallDurationMode = true;
            // Call-duration mode gives one point per call, valued at its length in seconds.
            Assert.Equal(new long[] { 30, 60, 90 }, statistics.SeriesData.Select(pPoint => pPoint.Value).OrderBy(pValue => pValue));
            Assert.True(statistics.DisplayTimeLabels);

            statistics.StatisticsLineDurationMode = true;
            Assert.Equal(150, statistics.SeriesData.Where(pPoint => pPoint.SeriesName == "Line 1").Sum(pPoint => pPoint.Value));
            Assert.Equal(30, statistics.SeriesData.Where(pPoint => pPoint.SeriesName == "Line 2").Sum(pPoint => pPoint.Value));
            // Setting one mode property to true clears the default mode, and by the time this runs
            // no refresh is pending.
            Assert.False(statistics.StatisticsDefaultMode);
            Assert.False(statistics.SeriesDataRefreshing);
        }

        #endregion

        #region Rules

        [Fact]
        public void CallsOutsideTheChosenDaysAreLeftOutAndTheEndDayCountsInFull()
        {
            StatisticsViewModel statistics = OpenStatistics(RepositoryWithJournal());

            // An end at midnight of the call day still takes the 15:00 call, so the end bound
            // covers its whole day.
            statistics.EndDateTime = cDay.Date;
            int wholeEndDay = statistics.SeriesData.Count;
            // A start on the next day leaves no calls; the end is moved to that day too, as the
            // next test shows.
            statistics.StartDateTime = cDay.AddDays(1);
            int dayAfter = statistics.SeriesData.Count;

            Assert.Equal(3, wholeEndDay);
            Assert.Equal(0, dayAfter);
        }

        [Fact]
        public void StartAfterTheEndMovesTheEndAlong()
        {
            StatisticsViewModel statistics = OpenStatistics(RepositoryWithJournal());

            statistics.StartDateTime = cDay.AddDays(3);

            Assert.Equal(cDay.AddDays(3), statistics.EndDateTime);
        }

        [Fact]
        public void ReopeningTheStatisticsKeepsTheChosenEndDate()
        {
            DataRepository repository = RepositoryWithJournal();
            StatisticsViewModel statistics = OpenStatistics(repository);
            statistics.EndDateTime = cDay.Date;

            // Unlike OpenStatistics, this does not clear Settings.Default.StatisticsSettings, so
            // the second view model starts from what the first one left.
            StatisticsViewModel reopened = new StatisticsViewModel(repository);

            Assert.Equal(cDay.Date, reopened.EndDateTime);
        }

        [Fact]
        public void EmptyJournalGivesAnEmptyChartOfToday()
        {
            ProgramEnvironment.Prepare();
            var previousRun = new DataRepository();
            previousRun.Calls.Clear();
            // Only calls are cleared and saved here; the chart is built from calls alone.
            previousRun.SaveCallsPersistent();

            StatisticsViewModel statistics = OpenStatistics(new DataRepository());

            Assert.Empty(statistics.SeriesData);
            // Without calls the end date falls back to today; only its date part is compared.
            Assert.Equal(DateTime.Today, statistics.EndDateTime.Date);
        }

        #endregion
    }
}
