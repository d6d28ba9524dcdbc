/*
 * Checks that an hour of driving lowers the remaining-time figures on the dashboard and on the
 * log's recap by the minutes actually driven. It signs up a new driver and sets a Driving status
 * that starts one hour back. It waits for the log event to be stored, then reads the dashboard and
 * the recap and compares each value against a fixed limit in minutes minus the driven minutes.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;
using static TELLALIX.Mobile.Core.Tests.Jobs.B_MainTests;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class E_RecapTests
    {
        [Fact]
        public void Recap_ShowsTheHoursLeftAfterAnHourOfDriving()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            // The time is taken in the logged user's time zone, so start and driven are measured
            // on the same clock the app uses for the log.
            var now = Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow();
            // Just after midnight an hour back would fall on the previous day, so start is clamped
            // to midnight; at 00:40, start is 00:00 and driven is 40 minutes rather than 60.
            var start = now.TimeOfDay > TimeSpan.FromHours(1) ? now.TimeOfDay - TimeSpan.FromHours(1) : TimeSpan.Zero;
            Hosted<TopMenuViewModel>().ChangeStatusCommand.Execute(null);
            var status = app.Screen<ChangeDriverStatusViewModel>();
            status.SetDrivingCommand.Execute(null);
            status.SelectedDriverStatusStartTime = start;
            status.ChangeStatusCommand.Execute(null);
            // The dashboard is read only after at least one log event exists, so the status change
            // has been stored before the remaining times are computed.
            AppHarness.Until(() => Mvx.Resolve<ILogEventDataAccess>().SelectAll().Any());
            var driven = (now.TimeOfDay - start).TotalMinutes;

            main.ShowDashboardCommand.Execute(null);
            var dashboard = app.Screen<OverviewViewModel>();
            dashboard.GetOverviewParametersCommand.Execute(null);
            // Each range allows two minutes of slack for time passing while the test runs; with
            // driven = 60, DrivingValue must lie in 598..600, which is 11 hours as minutes less
            // the hour driven.
            Assert.InRange(dashboard.DrivingValue, 11 * 60 - driven - 2, 11 * 60 - driven);
            Assert.InRange(dashboard.ShiftValue, 14 * 60 - driven - 2, 14 * 60 - driven);

            app.Presenter.Close(dashboard);
            main.ShowRecap();
            var log = app.Screen<LogViewModel>();
            log.MoveToTodayCommand.Execute(null);
            var recap = log.RecapViewModel;
            AppHarness.Until(() => recap.AvailableHours > 0); // set last, after the cycle string
            Assert.InRange(recap.DrivingValue, 11 * 60 - driven - 2, 11 * 60 - driven);
            Assert.InRange(recap.BreakValue, 8 * 60 - driven - 2, 8 * 60 - driven);
            Assert.InRange(recap.CycleValue, 70 * 60 - driven - 2, 70 * 60 - driven);
            Assert.Equal("34hr", recap.ResetTimeout);
            // The recap table has eight rows, and the last one holds no time at all.
            Assert.Equal(8, recap.RecapTableRows.Count);
            Assert.Equal(TimeSpan.Zero, recap.RecapTableRows.Last().TimeSpan);
            // Here the slack runs the other way: the summary row counts time driven, so it may
            // only grow past driven while the test runs.
            Assert.InRange(recap.RecapSummaryRows[1].TimeSpan.TotalMinutes, driven, driven + 2);
        }
    }
}
