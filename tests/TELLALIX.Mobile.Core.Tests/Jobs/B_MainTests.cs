/*
 * Integration tests of the main screen. Each test starts the app through AppHarness against the
 * shared local backend and signs up or enters as a guest. It then drives MainViewModel and the
 * view models it hosts, checking which screen the presenter shows and what the local database, the
 * resolved services and the backend hold. Three internal helpers also serve tests that import this
 * class statically: AddCurrentTrip writes an in-progress trip for the signed-in driver straight
 * into the local tables, Hosted builds a view model as a view builds it, and Call sends a raw HTTP
 * request to the backend. AddCurrentTrip reads ILoggedUser, so it must run after a sign-in.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class B_MainTests
    {
        /// <summary>An in-progress trip picked up now: Columbus, OH to Cleveland, OH, $1,200 for 500 miles.</summary>
        internal static Trip AddCurrentTrip()
        {
            // Builds the two points of interest, both in OH. The stops below read pois[0].Id and
            // pois[1].Id after InsertAll, so they take whatever ids the insert left on these same
            // objects.
            var pois = new[] { ("North Yard", "Columbus"), ("Lakeside Foods DC", "Cleveland") }
                .Select(p => new Poi { PoiName = p.Item1, PoiCity = p.Item2, PoiSt = "OH" }).ToArray();
            Mvx.Resolve<IPoiDataAccess>().InsertAll(pois);
            // DriverId comes from the signed-in user, so a user must be logged in first. 1200
            // total pay over 500 loaded miles is what gives the 2.40 per mile that the dashboard
            // test expects.
            var trip = new Trip { DriverId = Mvx.Resolve<ILoggedUser>().User.Id, TripStatus = TripOrderStatus.InProgress, TotalPay = 1200, LoadedPaidMiles = 500 };
            Mvx.Resolve<ITripDataAccess>().Insert(trip);
            // The pickup stop is first and the drop stop comes four hours later. StopType is
            // stored as an int, so the enum is cast.
            Mvx.Resolve<ITripStopDataAccess>().InsertAll(new[]
            {
                new TripStop { TripId = trip.Id, PoIid = pois[0].Id, StopType = (int)TripStopType.Pickup, Arrival = DateTime.UtcNow },
                new TripStop { TripId = trip.Id, PoIid = pois[1].Id, StopType = (int)TripStopType.Drop, Arrival = DateTime.UtcNow.AddHours(4) }
            });
            return trip;
        }

        /// <summary>A view model that a screen hosts (top bar, side menu, recap), built as the view builds it.</summary>
        internal static T Hosted<T>() where T : class, IMvxViewModel =>
            (T)MvxViewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(T), null));

        /// <summary>Calls the backend as the driver of the token; gives the answer's body.</summary>
        internal static string Call(string token, HttpMethod method, string path, string json = null)
        {
            // A new HttpClient is used for each call. Sending is blocking (Send, then GetResult on
            // the body), so tests can call this inside the synchronous polling of
            // AppHarness.Until.
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(method, AppHarness.Backend + path);
                // A body is attached only when json is given, and it is sent as UTF-8 JSON.
                if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                // With a null token no Authorization header is added; the registration and login
                // calls rely on this.
                if (token != null) request.Headers.Add("Authorization", "Bearer " + token);
                // The body is returned whatever the status code, so callers check its text, not
                // the status.
                return http.Send(request).Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }

        [Fact]
        public void MainScreenOnboardsANewDriverRestoresStatusTripAndVersion_WithoutAUserSendsToLogin()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var onboarded = 0;
            main.UserJustRegistered += (sender, args) => onboarded++;
            // The event is invoked twice but counted once, so it fires only once per registration.
            main.InvokeUserJustRegistered();
            main.InvokeUserJustRegistered();
            Assert.Equal(1, onboarded);
            // This inserts a Sleeper event started an hour ago straight into the local log.
            // Showing main again must restore it as the driver's current status.
            Mvx.Resolve<ILogEventDataAccess>().Insert(new LogEvent { Status = (int)DriverStatus.Sleeper, Started = DateTime.UtcNow.AddHours(-1) });
            var trip = AddCurrentTrip();

            // Showing MainViewModel again makes it reload its state: the status from the log
            // events, the current trip, and the app version written to the stored user.
            app.Presenter.ShowViewModel(new MvxViewModelRequest(typeof(MainViewModel), null));

            Assert.Equal(DriverStatus.Sleeper, Mvx.Resolve<ILoggedUser>().DriverStatus);
            Assert.Equal(trip.Id, Mvx.Resolve<ICurrentTrip>().Trip.Id);
            var users = Mvx.Resolve<IUserDataAccess>();
            // Single also checks that exactly one user row is stored.
            Assert.Equal("1.0", users.SelectAll().Single().MobAppVersion); // the version the host writes at start

            // With the user rows gone, showing main goes back to the login screen, which keeps the
            // last login filled in.
            users.DeleteAll();
            app.Presenter.ShowViewModel(new MvxViewModelRequest(typeof(MainViewModel), null));
            Assert.Equal(app.Email, app.Screen<AuthenticationViewModel>().Login);
        }

        [Fact]
        public void MainMenuSideMenuAndTopBarOpenTheirSections_ChangePasswordHiddenForGuests()
        {
            var app = new AppHarness();
            app.Screen<AuthenticationViewModel>().GuestLogin.Execute(null);
            var main = app.Screen<MainViewModel>();
            // Each pair links a main-screen action to the screen type it should open. Recap and
            // service centers open the same types as Logs and Atlas, so extra checks inside the
            // loop tell them apart.
            var sections = new (Action Open, Type Screen)[]
            {
                (main.ShowLogs, typeof(LogViewModel)), (main.ShowRecap, typeof(LogViewModel)), (main.ShowAtlas, typeof(MapScreenViewModel)),
                (main.ShowServiceCenters, typeof(MapScreenViewModel)), (main.ShowDvir, typeof(DvirViewModel)),
                (main.ShowInspection, typeof(InspectionStartViewModel)), (main.ShowTools, typeof(IndustryNewsViewModel)),
                (main.ShowSupport, typeof(SupportViewModel)), (main.ShowAccount, typeof(UserProfileViewModel)),
                (main.TripsList, typeof(TripListViewModel)), (main.ShowTripActivity, typeof(TripActivityViewModel)),
                (main.ShowLogSettings, typeof(LogSettingsViewModel)), (main.ShowShippers, typeof(RateShippersViewModel)),
                (main.ShowDocuments, typeof(DocumentListViewModel)), (main.ShowGuestRegistration, typeof(GuestRegisterViewModel)),
                (() => main.ShowDashboardCommand.Execute(null), typeof(OverviewViewModel))
            };
            foreach (var (open, screen) in sections)
            {
                open();
                // Opening may finish in the background, so the loop waits for the presenter's
                // current view model to have the expected type. It then closes that screen so the
                // next action starts from main.
                AppHarness.Until(() => screen.IsInstanceOfType(app.Presenter.Current));
                // Comparing with == works because delegate equality checks the target and the
                // method, and both sides come from the same method group on main.
                if (open == main.ShowRecap) Assert.True(((LogViewModel)app.Presenter.Current).RecapActive);
                // The service centers action opens the map with a preset search tag.
                if (open == main.ShowServiceCenters) Assert.Equal("Goodyear", ((MapScreenViewModel)app.Presenter.Current).SearchTagText);
                app.Presenter.Close(app.Presenter.Current);
            }

            // The side menu is built as a hosted view model. For a guest it hides change password.
            var side = Hosted<RightSettingsViewModel>();
            Assert.False(side.ShowChangePassword);
            side.ShowTripsCommand.Execute(null);
            app.Screen<TripListViewModel>();
            // Opening trips from the side menu also prints a line saying the menu was hidden.
            Assert.Contains("[menu] hidden", app.Output.ToString());

            var top = Hosted<TopMenuViewModel>();
            // A guest starts Off Duty in the top bar.
            Assert.Equal("Off Duty", top.CurrentStatusString);
            top.LogSettingsCommand.Execute(null);
            app.Screen<LogSettingsViewModel>();
        }

        [Fact]
        public void DeepLinksOpenTheirTargets()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var load = Guid.NewGuid().ToString();

            // Each deep link takes its id as a string. The test waits for the target screen and,
            // for the web-backed screens, checks that the id or load reaches the URL.
            main.ShowTrip("7");
            app.Screen<TripViewModel>();
            main.ShowLoadTrack(load);
            Assert.Contains(load, app.Screen<LoadCheckinViewModel>().Url);
            main.RateShipper("3");
            var rate = app.Screen<RateShippersViewModel>();
            // The URL is filled after the screen appears, hence the Until.
            AppHarness.Until(() => rate.Url.Contains("/Rate/3?"));
            main.ShowShipperRatings("4");
            var ratings = app.Screen<RateShippersViewModel>();
            // The check ratings != rate makes sure a new view model was shown, not the rate screen
            // still holding its old URL.
            AppHarness.Until(() => ratings != rate && ratings.Url.Contains("/Ratings/4?"));
            main.ShowDocument("5");
            app.Screen<DocumentViewModel>();
            main.CreateTripFromLoad("9");
            app.Screen<AddTripViewModel>();
        }

        [Fact]
        public void DashboardShowsTheWeeksEarningsMilesAndCurrentTrip()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var user = Mvx.Resolve<ILoggedUser>().User;
            // The driver joins a company through the backend before the dashboard loads. The last
            // assertion expects the user to be a fleet driver afterwards.
            Call(user.Token, HttpMethod.Post, "/api/v1/driverCompanies", "{\"driverCompany\":{\"CompanyId\":1,\"BeginDate\":\"2024-01-01T00:00:00Z\"}}");
            AddCurrentTrip();

            main.ShowDashboardCommand.Execute(null);
            var dashboard = app.Screen<OverviewViewModel>();

            // The dashboard loads in the background, so the test waits for PerMileString before it
            // reads the other values.
            AppHarness.Until(() => dashboard.PerMileString != null);
            Assert.Equal(1, dashboard.TripsCount);
            // Currency text follows the current culture, so the expected strings are built the
            // same way: 1200 with C0, and 1200 / 500 = 2.4 with C2.
            Assert.Equal(1200m.ToString("C0"), dashboard.EarningsString);
            Assert.Equal("500", dashboard.MilesString);
            Assert.Equal(2.4m.ToString("C2"), dashboard.PerMileString);
            // For the seeded trip, the description is the pickup's city and state, then " - ",
            // then the drop's city and state.
            Assert.Equal("Columbus, OH - Cleveland, OH", dashboard.CurrentTripDescription);
            Assert.Equal("2 stops", dashboard.CurrentTripStopsCount);
            Assert.Contains("North Yard - Columbus, OH", dashboard.CheckinShippers);
            Assert.True(user.IsFleetDriver);
            dashboard.TripDetailsCommand.Execute(null);
            app.Screen<TripViewModel>();
        }
    }
}
