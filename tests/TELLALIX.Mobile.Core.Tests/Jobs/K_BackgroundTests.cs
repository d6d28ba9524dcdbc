/*
 * Exercises the app's background work after a sign-up: syncing when the connection returns, a full
 * sync, keeping the signature across sign-out, geofenced check-ins, hours-of-service reminders,
 * crash and analytics reports, and two contract calls. Services come from the Mvx container
 * through Get, and Driver is the user the ILoggedUser service holds. ConnectionComesBack fakes a
 * reconnect by clearing the tool service's private availability flag and asking again. TapUntil
 * repeats a login tap on every poll. Tests that change shared configuration restore it in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;
using LogIn = TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.LogIn;
using TripOrder = TELLALIX.Mobile.Core.Entities.DTO.TripOrder;
using UserDeviceToken = TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.UserDeviceToken;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    /// <summary>K: the daemons the app starts, and the services that have no caller in the core.</summary>
    public class K_BackgroundTests
    {
        /// <summary>
        /// Resolves from the Mvx container the harness filled, so each call sees the running app's
        /// singletons.
        /// </summary>
        private static T Get<T>() where T : class => Mvx.Resolve<T>();

        private static User Driver => Get<ILoggedUser>().User;

        /// <summary>The device was offline and is back: the platform's tool service raises InternetConnectionChanged.</summary>
        private static void ConnectionComesBack()
        {
            var tools = Get<IToolService>();
            // Reflection forces the cached availability to false so the next check sees a change
            // and raises the event; the field name must match the platform tool service.
            tools.GetType().GetField("_available", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tools, false);
            tools.IsInternetAvailable();
        }

        /// <summary>Taps log in until the condition holds (a refused login may still be signing out).</summary>
        private static void TapUntil(AuthenticationViewModel login, Func<bool> done) =>
            AppHarness.Until(() =>
            {
                // The tap is repeated on each poll because a single tap may be ignored while a
                // refused login is still signing out.
                login.WebAuthenticationCommand.Execute(null);
                return done();
            });

        [Fact]
        public void K1_ConnectionBackSyncsWhatWasLeftAtMostHourly()
        {
            new AppHarness().SignUp(); // the connection was found at start, before the login: nothing to sync then
            var users = Get<IUserDataAccess>();
            var user = users.Select(Driver.Id);
            user.FirstName = "Dana";
            user.NeedSync = true;
            users.Update(user);
            // The logged-in user object is replaced too, so the sync reads the edited row and not
            // the one cached at login.
            Get<ILoggedUser>().User = user;
            var events = Get<ILogEventDataAccess>();
            events.Insert(new LogEvent { Status = (int)DriverStatus.OnDuty, Started = DateTime.UtcNow, City = "Tampa" });

            ConnectionComesBack();
            // The sync has finished when the user row no longer needs a sync and no locally
            // created log event remains.
            AppHarness.Until(() => !users.Select(user.Id).NeedSync && !events.SelectAllCreated().Any());
            // A fresh server login shows the edited first name was uploaded, not only cleared
            // locally.
            Assert.Equal("Dana", Get<IAccountContract>().Login(new LogIn { Login = user.Login, Password = "secret1" }).FirstName);

            events.Insert(new LogEvent { Status = (int)DriverStatus.OffDuty, Started = DateTime.UtcNow, City = "Tampa" });
            ConnectionComesBack();
            // The pause gives the second reconnect time to sync; the one created event still
            // pending shows the hourly limit held.
            Thread.Sleep(1500);
            Assert.Single(events.SelectAllCreated()); // synced less than an hour ago
        }

        [Fact]
        public void K2_SyncAllSendsLocalRowsAndFetchesTheServersRows()
        {
            new AppHarness().SignUp();
            var id = Driver.Id;
            // The trip is created directly on the server and the DVIR only locally, so each
            // direction of SyncAll has one row to move.
            Get<ITripOrderContractV2>().Create(new TripOrder { DriverId = id, LoadNumber = "LD-K2", TripStatus = TripOrderStatus.Assigned });
            Get<IDvirDataAccess>().Insert(new Dvir { DriverId = id, Date = DateTime.UtcNow.Date, VehicleNumber = "TRK-7" });

            Assert.True(Get<ISyncService>().SyncAll());

            Assert.Contains(Get<ITripDataAccess>().SelectAll(), t => t.LoadNumber == "LD-K2");
            Assert.Contains(Get<IDvirContract>().Index(), d => d.VehicleNumber == "TRK-7");
            // After both directions have run, CheckIsSynced reports nothing pending.
            Assert.True(Get<ISyncService>().CheckIsSynced());
        }

        [Fact]
        public void K3_SignOutClearsTheSignatureAndLogInLoadsItFromTheServer()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var id = Driver.Id;
            var signature = Get<ISignature>();
            Assert.False(signature.Exists);
            // The signature is stored under a configuration key made of "signaturePicture" and the
            // driver id, which the checks below read.
            signature.SaveSignature(new SignatureData { Picture = new byte[] { 1, 2, 3 }, Points = "M0,0L1,1" });
            var config = Get<IAppConfigurationService>();

            main.ShowAccount();
            app.Screen<UserProfileViewModel>().SignOutCommand.Execute(null);
            var login = app.Screen<AuthenticationViewModel>();
            // Signing out removes this driver's stored picture.
            Assert.Null(config.GetString("signaturePicture" + id, null));

            login.Login = app.Email;
            login.Password = "secret1";
            login.WebAuthenticationCommand.Execute(null);
            app.Screen<MainViewModel>();
            // Logging in again loads the picture from the server into the same key, and the points
            // string comes back unchanged.
            Assert.Equal("AQID", config.GetString("signaturePicture" + id, null));
            Assert.Equal("M0,0L1,1", signature.SignatureData.Points);
        }

        [Fact]
        public void K4_ArrivingAtAndLeavingAStopOfTheTripInProgressChecksIn()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var tripId = F_TripTests.Dispatch(TripOrderStatus.Pending); // first stop: North Yard
            // The check-ins below are for POI 1, so the test waits until the dispatched trip's
            // stops are in the local store.
            AppHarness.Until(() => Get<IPoiDataAccess>().Select(1) != null);
            var tick = Config.AutoCheckinInterval;
            // The automatic check-in timer is cut to 100 ms so arrivals and departures are
            // detected within the test's polling; the old value is restored in finally.
            Config.AutoCheckinInterval = TimeSpan.FromMilliseconds(100);
            try
            {
                var trip = F_TripTests.Open(app, main, tripId);
                trip.AcceptTripCommand.Execute(null);
                F_TripTests.Toasted(app, "Accepted successfully");
                trip.StartTripCommand.Execute(null);
                app.Screen<StartTripViewModel>().StartTripCommand.Execute(null);
                F_TripTests.Toasted(app, "Started successfully");

                // "move" is a harness presenter command that sets the device location.
                app.Presenter.Execute("move 39.9594 -82.9988"); // the device moves 200 m south of the yard
                AppHarness.Until(() => Checkins(tripId).Contains("Arrive"));
                app.Presenter.Execute("move 39.9702 -82.9988"); // 1 km north
                AppHarness.Until(() => Checkins(tripId).Contains("Depart"));
                // Exactly one Arrive followed by one Depart: staying outside after leaving adds no
                // more check-ins.
                Assert.Equal(new[] { "Arrive", "Depart" }, Checkins(tripId));
            }
            finally
            {
                // Stopping the watcher keeps it from running on into later tests with the
                // shortened interval.
                Get<IGeofenceWatcher>().Stop(true);
                Config.AutoCheckinInterval = tick;
            }
        }

        /// <summary>
        /// Reads the check-ins from the server, so a check-in counts only once it has been
        /// uploaded; they are filtered to this trip and POI 1 and kept in server order.
        /// </summary>
        private static string[] Checkins(int tripId) =>
            Get<ITripCheckinContract>().Index().Where(c => c.TripId == tripId && c.POI_Id == 1).Select(c => c.Type).ToArray();

        [Fact]
        public void K5_DrivingStatusSchedulesTheHoursOfServiceReminders()
        {
            var app = new AppHarness();
            app.SignUp();
            // A driving event begun 12 hours ago is expected to leave no driving time, so the test
            // waits for the used-up reminder.
            Get<ILogEventDataAccess>().Insert(new LogEvent { Status = (int)DriverStatus.Driving, Started = DateTime.UtcNow.AddHours(-12) });

            // The container builds the top menu view model only to reach its status command, which
            // opens the status screen.
            Mvx.IocConstruct<TopMenuViewModel>().ChangeStatusCommand.Execute(null);
            var status = app.Screen<ChangeDriverStatusViewModel>();
            status.SetDrivingCommand.Execute(null);
            status.ChangeStatusCommand.Execute(null);

            AppHarness.Until(() => app.Output.ToString().Contains("[notification] Your driving time is used up."));
        }

        [Fact]
        public void K6_AnalyticsAndErrorReportsButNotForAWrongPassword()
        {
            var app = new AppHarness();
            var login = app.Screen<AuthenticationViewModel>();
            login.Login = "driver@example.com";
            login.Password = "wrong";
            login.WebAuthenticationCommand.Execute(null);
            AppHarness.Until(() => login.ValidationSummary == "Username or password is incorrect");
            // The pattern stops at the next "[", so it matches only a crash entry whose own text
            // mentions the incorrect login; a wrong password must produce none.
            Assert.DoesNotMatch(@"\[crash\][^\[]*Incorrect login", app.Output.ToString());

            Settings.Url = AppHarness.Backend + "/moved/api/v1"; // the server answers 404
            login.Password = "secret1";
            // TapUntil retries because the refused login above may still be signing out when the
            // first tap lands.
            TapUntil(login, () => login.ValidationSummary.StartsWith("Sorry, some error occurred during authorization"));
            // A 404 is reported as a crash entry whose text contains Not Found.
            Assert.Matches(@"\[crash\][^\[]*Not Found", app.Output.ToString());

            Settings.Url = AppHarness.Backend + "/api/v1";
            // Each retry waits half a second for the main screen before tapping again.
            TapUntil(login, () => app.Presenter.WaitFor<MainViewModel>(500) != null);
            Assert.Contains("[analytics] User logged in", app.Output.ToString());
        }

        [Fact]
        public void K7_DeviceTokenForPushNotificationsReachesTheServer() // no caller in the core: the contract call
        {
            new AppHarness().SignUp();
            var driver = Driver;
            // SetDeviceToken returns true when the server accepts the token for this driver's id
            // and session token.
            Assert.True(Get<IDriverContract>().SetDeviceToken(new UserDeviceToken
            {
                DriverId = driver.Id, UserId = driver.Id, Token = driver.Token, DeviceId = "device-1", NotificationToken = "push-1"
            }));
        }

        [Fact]
        public void K8_LocationBreadcrumbsAreUploaded() // no caller in the core: the contract call; text to speech calls an outside host
        {
            new AppHarness().SignUp();
            var at = DateTime.UtcNow;
            var sent = Get<IDriverLocationContract>().Create(new[] { new DriverLocation { DateCreation = at, Lat = 27.95, Lng = -82.46 } });
            // Create returns the rows the server stored; the longitude coming back shows the point
            // was sent intact.
            Assert.Equal(-82.46, sent.Single().Lng);
        }
    }
}
