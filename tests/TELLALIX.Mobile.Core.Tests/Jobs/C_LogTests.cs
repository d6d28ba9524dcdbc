/*
 * Integration tests of the hours-of-service log: changing duty status, the day log and its day
 * navigation, editing a day's events and its header, enabling the logbook, the on-screen error
 * checks and the log audit marks. Each test starts the app through AppHarness and signs in. It
 * then seeds events or headers straight into the local database, or posts them to the backend with
 * Call. Finally it drives the log view models and waits with Until for their background work.
 * Times are set in the home terminal's time zone through Today and converted to UTC, because
 * events are stored with UTC start times while days follow home time.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Cirrious.CrossCore;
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
        /// <summary>Home time of today at the hour, in UTC.</summary>
        private static DateTime Today(double hours) =>
            TimeZoneInfo.ConvertTimeToUtc(Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date.AddHours(hours),
                Mvx.Resolve<ITimeZoneService>().GetHomeTerminalTimeZone());

        /// <summary>
        /// Each event gets a new Guid. The send flag is passed on to Insert; the tests pass false
        /// for rows that stay on this device only.
        /// </summary>
        private static void AddEvent(DriverStatus status, DateTime startedUtc, string city = null, bool send = true) =>
            Mvx.Resolve<ILogEventDataAccess>().Insert(new LogEvent { Status = (int)status, Started = startedUtc, City = city, Guid = Guid.NewGuid() }, send);

        [Fact]
        public void ChangeDutyStatus_LogsItWithPlaceAndNote_TopBarAndServerFollow()
        {
            var app = new AppHarness();
            app.SignUp();
            var top = Hosted<TopMenuViewModel>();
            top.ChangeStatusCommand.Execute(null);
            var change = app.Screen<ChangeDriverStatusViewModel>();
            // The change screen fills the place from the device location, which here reports
            // Tampa, FL. The test waits for that before it chooses Driving.
            AppHarness.Until(() => change.City == "Tampa" && change.State == "FL");
            change.SetDrivingCommand.Execute(null);
            // The note has spaces at both ends. The stored note is later matched without them, so
            // saving trims it.
            change.Note = " Leaving the yard ";
            change.ChangeStatusCommand.Execute(null);

            AppHarness.Until(() => top.CurrentStatusString == "Driving");
            // The top bar and the local store update in the background, so each one is polled.
            AppHarness.Until(() => Mvx.Resolve<ILogEventDataAccess>().SelectAll().Any(e => e.Notes == "Leaving the yard"));
            var logged = Mvx.Resolve<ILogEventDataAccess>().SelectAll().Single(e => e.Notes == "Leaving the yard");
            Assert.Equal((int)DriverStatus.Driving, logged.Status);
            Assert.Equal("Tampa", logged.City);
            var token = Mvx.Resolve<ILoggedUser>().User.Token;
            // Last, the event must reach the backend, read back with the driver's token.
            AppHarness.Until(() => Call(token, HttpMethod.Get, "/api/v2/LogEvents").Contains("Leaving the yard"));
        }

        [Fact]
        public void DayLog_ShowsLocalEventsWithDurations_AndOlderDaysFromTheServer()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            // These are two local events today: On Duty at midnight home time and Driving at
            // 00:30. So the On Duty entry lasts 30 minutes.
            AddEvent(DriverStatus.OnDuty, Today(0), "Tampa");
            AddEvent(DriverStatus.Driving, Today(0.5), "Orlando");
            // The date 20 days back; its events exist only on the backend.
            var old = Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date.AddDays(-20);
            var token = Mvx.Resolve<ILoggedUser>().User.Token;
            // Today(-20 * 24 + 3) is 03:00 home time on that day and Today(-20 * 24 + 9) is 09:00.
            // The log is expected to show status 4 as Sleeper.
            Call(token, HttpMethod.Post, "/api/v2/LogEvents", "{\"logEvents\":[{\"Status\":4,\"City\":\"Macon\",\"Started\":\"" + Today(-20 * 24 + 3).ToString("o") +
                "\"},{\"Status\":1,\"City\":\"Perry\",\"Started\":\"" + Today(-20 * 24 + 9).ToString("o") + "\"}]}");

            main.ShowLogs();
            var log = app.Screen<LogViewModel>();
            AppHarness.Until(() => log.Statuses.Any(s => s.City == "Orlando"));
            var onDuty = log.Statuses.Single(s => s.City == "Tampa");
            Assert.Equal(TimeSpan.FromMinutes(30), onDuty.Duration);
            Assert.Equal("US 70hr/8day", log.DutyCycles);

            // Moving to a day that has no local events makes the log load that day from the
            // backend.
            log.MoveToDayCommand.Execute(old);
            AppHarness.Until(() => log.LogDate == old && log.Statuses.Any(s => s.City == "Macon"));
            Assert.Equal((int)DriverStatus.Sleeper, log.Statuses.Single(s => s.City == "Macon").DriverStatus);
            // Perry's entry date is midnight of that day plus 9 hours, so entries are shown in
            // home time, not UTC.
            Assert.Equal(old.AddHours(9), log.Statuses.Single(s => s.City == "Perry").Date);
            log.MoveToNextDayCommand.Execute(null);
            AppHarness.Until(() => log.LogDate == old.AddDays(1));
        }
    
        [Fact]
        public void EditDayEvents_WritesThePlaceBackAndUnsignsTheDay()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            AddEvent(DriverStatus.OnDuty, Today(0), "Ocala");
            AddEvent(DriverStatus.Driving, Today(0.5), "Orlando");
            // This event is on the same day but its CreatedBy is another user id. It is inserted
            // with send false and must survive the edit untouched.
            var otherDriver = new LogEvent { Status = (int)DriverStatus.OnDuty, Started = Today(1), City = "Lakeland", CreatedBy = Mvx.Resolve<ILoggedUser>().User.Id + 1 };
            Mvx.Resolve<ILogEventDataAccess>().Insert(otherDriver, false); // another driver's day on this device
            var today = Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date;
            var headers = Mvx.Resolve<ILogHeaderDataAccess>();
            // Today's header is marked signed, so the test can see that editing clears the mark.
            headers.Insert(new DailyLogHeader { Date = today, DriverId = Mvx.Resolve<ILoggedUser>().User.Id, IsSigned = true });

            main.ShowLogs();
            app.Screen<LogViewModel>().GoToLogEditCommand.Execute(null);
            var edit = app.Screen<LogEditBViewModel>();
            AppHarness.Until(() => edit.StatusesList != null);
            // The index found here is passed to SaveCommand as its parameter.
            var position = edit.StatusesList.ToList().FindIndex(s => s.City == "Ocala");
            edit.SelectedDriverStatus = edit.StatusesList[position];
            // Fetching the location replaces the place of the selected event with the device's,
            // Tampa.
            edit.GetCurrentLocation.Execute(null);
            AppHarness.Until(() => edit.SelectedDriverStatusCity == "Tampa");
            edit.SaveCommand.Execute(position);

            var events = Mvx.Resolve<ILogEventDataAccess>();
            // The edited On Duty event now carries Tampa, FL. The next two checks show that the
            // Orlando event keeps its start time and that the other user's event is still there.
            AppHarness.Until(() => events.SelectAll().Any(e => e.City == "Tampa" && e.State == "FL" && e.Status == (int)DriverStatus.OnDuty));
            Assert.Contains(events.SelectAll(), e => e.City == "Orlando" && e.Started == Today(0.5));
            Assert.Contains(events.SelectAll(), e => e.City == "Lakeland");
            // Changing a day's events unsigns that day's header.
            AppHarness.Until(() => !headers.SelectAll().Single(h => h.Date == today).IsSigned);
        }

        [Fact]
        public void EditHeader_RefusesAnOdometerGoingBack_SavesHeaderAndDriverName()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var headers = Mvx.Resolve<ILogHeaderDataAccess>();
            // A header for today with another driver id and its own vehicle number. Saving this
            // driver's header must not overwrite it.
            var otherDriver = new DailyLogHeader { Date = Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date, DriverId = Mvx.Resolve<ILoggedUser>().User.Id + 1, VehicleNumber = "T-9" };
            headers.Insert(otherDriver, false); // another driver's header of today on this device
            main.ShowLogs();
            app.Screen<LogViewModel>().ShowEditHeaderCommand.Execute(null);
            var edit = app.Screen<LogHeaderEditViewModel>();
            // DutyCycles stops being the empty string once the screen has loaded.
            AppHarness.Until(() => edit.DutyCycles != "");
            edit.Driver = "Pat Long Hauler";
            edit.Vehicle = "T-12";
            edit.OdometerStart = "1000";
            // An end below the start is refused: the save records an error keyed OdometerEnd and
            // the screen stays open.
            edit.OdometerEnd = "900";
            edit.SaveHeaderCommand.Execute(null);
            Assert.True(edit.Errors.ContainsKey("OdometerEnd"));

            // 1250 is above 1000, so the save passes and the app goes back to the log screen.
            edit.OdometerEnd = "1250";
            edit.SaveHeaderCommand.Execute(null);
            var log = app.Screen<LogViewModel>();
            AppHarness.Until(() => log.Vehicle == "T-12");
            Assert.Equal("Pat Long Hauler", log.Driver);
            AppHarness.Until(() => Mvx.Resolve<ILogHeaderDataAccess>().SelectAll().Any(h => h.OdometerEnd == 1250));
            // Reading by id shows that the other driver's header kept T-9.
            Assert.Equal("T-9", headers.Select(otherDriver.Id).VehicleNumber);
            var token = Mvx.Resolve<ILoggedUser>().User.Token;
            AppHarness.Until(() => Call(token, HttpMethod.Get, "/api/v2/LogHeaders").Contains("T-12"));
            // A fresh login with the same credentials returns the driver name that was just saved,
            // so the name also reaches the server account.
            AppHarness.Until(() => Call(null, HttpMethod.Post, "/api/v1/account/login",
                "{\"Login\":\"" + app.Email + "\",\"Password\":\"secret1\"}").Contains("Long Hauler"));
        }

        [Fact]
        public void EnableLogbook_HidesTheOverlayAndTellsTheServer()
        {
            var email = $"driver{Guid.NewGuid():N}@example.com";
            var login = "{\"Login\":\"" + email + "\",\"Password\":\"secret1\"}";
            // Registers straight with the backend and cuts the token out of the JSON text, taking
            // what lies between the token key and the next quote.
            var token = Call(null, HttpMethod.Post, "/api/v1/account/DriverRegistration", login).Split("\"token\":\"")[1].Split('"')[0];
            // Logs are turned off on the server before the app signs in, so the login brings that
            // setting to the device and the log shows its disabled overlay.
            Call(token, HttpMethod.Post, "/api/v1/account/ChangeProfile", "{\"LogsEnabled\":false}");
            var app = new AppHarness();
            var authentication = app.Screen<AuthenticationViewModel>();
            authentication.Login = email;
            authentication.Password = "secret1";
            authentication.WebAuthenticationCommand.Execute(null);
            app.Screen<MainViewModel>().ShowLogs();
            var log = app.Screen<LogViewModel>();
            Assert.True(log.ShowDisabledOverlay);

            log.EnableLogbook.Execute(null); // the recap pane is the host's, as the layout's

            // Neither the log screen nor its recap pane may still show the overlay.
            Assert.False(log.ShowDisabledOverlay || log.RecapViewModel.ShowDisabledOverlay);
            Assert.True(Mvx.Resolve<IUserDataAccess>().SelectAll().Single().LogsEnabled);
            // The backend's login answer must come to show LogsEnabled as true.
            AppHarness.Until(() => Call(null, HttpMethod.Post, "/api/v1/account/login", login).Contains("\"LogsEnabled\":true"));
        }

        /// <summary>
        ///     The sample driver, registered long ago, signs in; he drove 12 hours without a break yesterday until 10 PM and signed the day before
        ///     (kept on this device: his data on the server stays as it is).
        /// </summary>
        private static DateTime OverDroveYesterday(AppHarness app)
        {
            // Signs in with an existing account rather than a fresh sign-up.
            var login = app.Screen<AuthenticationViewModel>();
            login.Login = "driver@example.com";
            login.Password = "secret1";
            login.WebAuthenticationCommand.Execute(null);
            app.Screen<MainViewModel>();
            // Today(-14) is 10 AM yesterday home time and Today(-2) is 10 PM yesterday, which
            // makes 12 hours of driving with no break. With send false, both events stay off the
            // server.
            AddEvent(DriverStatus.Driving, Today(-14), send: false);
            AddEvent(DriverStatus.OffDuty, Today(-2), send: false);
            var yesterday = Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date.AddDays(-1);
            // A signed header for the day before yesterday, owned by this driver. The error test
            // shows that HasSigningError depends on this header belonging to this driver.
            var header = new DailyLogHeader { Date = yesterday.AddDays(-1), DriverId = Mvx.Resolve<ILoggedUser>().User.Id, IsSigned = true };
            Mvx.Resolve<ILogHeaderDataAccess>().Insert(header, false);
            return yesterday;
        }

        [Fact]
        public async Task DayErrors_ShowOverDrivingAndUnsignedLog_TapOpensTheErrorDay()
        {
            var app = new AppHarness();
            var yesterday = OverDroveYesterday(app);

            var errors = Hosted<OnScreenErrorViewModel>();
            // CheckForErrors is awaited, so the error strings are set right after it.
            await errors.CheckForErrors(yesterday);

            // Driving from 10 AM, the error time falls at 9 PM yesterday home time, 11 hours in,
            // and it is formatted as M/dd hh:mmtt.
            Assert.Equal("Over Driving Hours at " + yesterday.AddHours(21).ToString("M/dd hh:mmtt"), errors.DrivingErrorString); // after 7 PM home time, a later UTC date
            Assert.StartsWith("Break needed at", errors.BreakErrorString);
            // The On Duty error is the empty string, not null.
            Assert.Equal("", errors.OnDutyErrorString);
            Assert.True(errors.HasSigningError);
            var headers = Mvx.Resolve<ILogHeaderDataAccess>();
            var signed = headers.SelectAll().Single(h => h.IsSigned);
            signed.DriverId++; // signed by another driver of this device: this one never signed
            headers.Update(signed, false);
            // A fresh view model runs the check again after the header's owner has changed.
            var unsigned = Hosted<OnScreenErrorViewModel>();
            await unsigned.CheckForErrors(yesterday);
            Assert.False(unsigned.HasSigningError);
            // Date is set to today while the errors found are yesterday's. The tap still opens
            // yesterday's log, so the tap follows the error's day, not Date.
            errors.Date = yesterday.AddDays(1);
            errors.ErrorTappedCommand.Execute(null);
            Assert.Equal(yesterday, app.Screen<LogViewModel>().LogDate.Date);
            var today = Hosted<OnScreenErrorViewModel>();
            // Checking today finds no driving error.
            await today.CheckForErrors(yesterday.AddDays(1));
            Assert.False(today.HasDrivingError);
            await errors.CheckForErrors(yesterday.AddDays(-3)); // no driving that day: yesterday's errors go
            Assert.False(errors.HasErrors);
            // Tapping when there are no errors must not throw.
            errors.ErrorTappedCommand.Execute(null);
        }

        [Fact]
        public void LogAudit_MarksTheMenuAndTheEarlierDayArrow()
        {
            var app = new AppHarness();
            OverDroveYesterday(app);
            var main = app.Screen<MainViewModel>();

            var top = Hosted<TopMenuViewModel>();
            // The top bar picks up the log errors in the background.
            AppHarness.Until(() => top.HasLogErrors);
            main.ShowLogs();
            var log = app.Screen<LogViewModel>();
            // After the button state is reset, the earlier-day arrow is marked because the error
            // day is before today. The later-day arrow stays clear.
            log.ResetButtonsStateCommand.Execute(null);
            AppHarness.Until(() => log.ShowEarlierDateError);
            Assert.False(log.ShowLaterDateError);
        }

        [Fact]
        public void EditDayEvents_ADayWithoutEventsKeepsNoneOfThePreviousDay()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            AddEvent(DriverStatus.OnDuty, Today(0), "Ocala");
            main.ShowLogs();
            app.Screen<LogViewModel>().GoToLogEditCommand.Execute(null);
            var edit = app.Screen<LogEditBViewModel>();
            AppHarness.Until(() => edit.StatusesList != null && edit.StatusesList.Any(s => s.City == "Ocala"));

            // A new driver has nothing 20 days back, locally or on the backend. Loading that day
            // prints the message the next line waits for.
            edit.MoveToDayCommand.Execute(Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date.AddDays(-20));
            AppHarness.Until(() => app.Output.ToString().Contains("Can't get data for this day"));
            // Both lists must be emptied rather than keep the previous day's Ocala event.
            Assert.Empty(edit.StatusesList);
            Assert.Empty(edit.DutyStatuses);
        }
    }
}
