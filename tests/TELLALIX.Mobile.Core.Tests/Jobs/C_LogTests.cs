using System;
using System.Linq;
using System.Net.Http;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;
using static TELLALIX.Mobile.Core.Tests.Jobs.B_MainTests;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class C_LogTests
    {
        private static T Hosted<T>() where T : class, IMvxViewModel =>
            (T)MvxViewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(T), null));

        /// <summary>Home time of today at the hour, in UTC.</summary>
        private static DateTime Today(double hours) =>
            TimeZoneInfo.ConvertTimeToUtc(Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date.AddHours(hours),
                Mvx.Resolve<ITimeZoneService>().GetHomeTerminalTimeZone());

        private static void AddEvent(DriverStatus status, DateTime startedUtc, string city = null) =>
            Mvx.Resolve<ILogEventDataAccess>().Insert(new LogEvent { Status = (int)status, Started = startedUtc, City = city, Guid = Guid.NewGuid() });

        [Fact]
        public void ChangeDutyStatus_LogsItWithPlaceAndNote_TopBarAndServerFollow()
        {
            var app = new AppHarness();
            app.SignUp();
            var top = Hosted<TopMenuViewModel>();
            top.ChangeStatusCommand.Execute(null);
            var change = app.Screen<ChangeDriverStatusViewModel>();
            AppHarness.Until(() => change.City == "Tampa" && change.State == "FL");
            change.SetDrivingCommand.Execute(null);
            change.Note = " Leaving the yard ";
            change.ChangeStatusCommand.Execute(null);

            AppHarness.Until(() => top.CurrentStatusString == "Driving");
            var logged = Mvx.Resolve<ILogEventDataAccess>().SelectAll().Single(e => e.Notes == "Leaving the yard");
            Assert.Equal((int)DriverStatus.Driving, logged.Status);
            Assert.Equal("Tampa", logged.City);
            var token = Mvx.Resolve<ILoggedUser>().User.Token;
            AppHarness.Until(() => Call(token, HttpMethod.Get, "/api/v2/LogEvents").Contains("Leaving the yard"));
        }

        [Fact]
        public void DayLog_ShowsLocalEventsWithDurations_AndOlderDaysFromTheServer()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            AddEvent(DriverStatus.OnDuty, Today(0), "Tampa");
            AddEvent(DriverStatus.Driving, Today(0.5), "Orlando");
            var old = Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date.AddDays(-20);
            var token = Mvx.Resolve<ILoggedUser>().User.Token;
            Call(token, HttpMethod.Post, "/api/v2/LogEvents",
                "{\"logEvent\":{\"Status\":4,\"City\":\"Macon\",\"Started\":\"" + Today(-20 * 24 + 3).ToString("o") + "\"}}");

            main.ShowLogs();
            var log = app.Screen<LogViewModel>();
            AppHarness.Until(() => log.Statuses.Any(s => s.City == "Orlando"));
            var onDuty = log.Statuses.Single(s => s.City == "Tampa");
            Assert.Equal(TimeSpan.FromMinutes(30), onDuty.Duration);
            Assert.Equal("US 70hr/8day", log.DutyCycles);

            log.MoveToDayCommand.Execute(old);
            AppHarness.Until(() => log.LogDate == old && log.Statuses.Any(s => s.City == "Macon"));
            Assert.Equal((int)DriverStatus.Sleeper, log.Statuses.Single(s => s.City == "Macon").DriverStatus);
            log.MoveToNextDayCommand.Execute(null);
            AppHarness.Until(() => log.LogDate == old.AddDays(1));
        }
    }
}
