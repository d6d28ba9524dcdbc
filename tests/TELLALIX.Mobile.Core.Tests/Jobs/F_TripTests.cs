/*
 * Drives the trip screens against the in-process server. The helpers create trips and stops
 * through the server contracts, open a trip and wait until its buttons are set, wait for toast
 * text in the harness output, and run steps under the de-DE culture. The tests list the seeded
 * driver's trips, then accept, decline, complete and start trips and check the new status on the
 * server. Further tests cover a manual check-in, the web pages built from the token and position,
 * and a trip made from a load that still appears after signing in again.
 */
using System;
using System.Globalization;
using System.Linq;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    /// <summary>Trips and check-ins; the seeded driver's trips are only read, a new driver gets the trips whose status changes.</summary>
    public class F_TripTests
    {
        /// <summary>
        /// Signs in with the fixed password; with no email given it uses the seeded driver, whose
        /// trips the list and details tests read.
        /// </summary>
        private static MainViewModel LogIn(AppHarness app, string email = "driver@example.com")
        {
            var login = app.Screen<AuthenticationViewModel>();
            login.Login = email;
            login.Password = "secret1";
            login.WebAuthenticationCommand.Execute(null);
            return app.Screen<MainViewModel>();
        }

        /// <summary>A trip from Columbus (North Yard) to Cleveland put on the server for the signed-in driver.</summary>
        internal static int Dispatch(TripOrderStatus status, float? weight = null)
        {
            // The trip is created for whoever is signed in, so Dispatch must follow SignUp or
            // LogIn; the load number is "LD-" plus the status name, so two trips with the same
            // status share a load number.
            var trip = Mvx.Resolve<ITripOrderContractV2>().Create(new TripOrder
            {
                DriverId = Mvx.Resolve<ILoggedUser>().User.Id, TripStatus = status, LoadNumber = "LD-" + status, Created = DateTime.UtcNow, TotalWeight = weight
            });
            // Adds two stops, at POI 1 and POI 2, with stop types 4 and 5 and sequences 1 and 2;
            // each stop carries the trip's weight.
            for (var i = 1; i <= 2; i++)
                Mvx.Resolve<ITripStopContractV2>().Create(new TripStop { TripId = trip.Id, PoiId = i, StopType = 3 + i, Sequence = i, StopWeight = weight });
            // Callers use this server id to open the trip and to read back its status.
            return trip.Id;
        }

        /// <summary>
        /// Reads the status straight from the server contract, not from the app's local store.
        /// </summary>
        private static TripOrderStatus OnServer(int tripId) => Mvx.Resolve<ITripOrderContractV2>().Get(tripId).TripStatus;

        /// <summary>
        /// Opens a trip by its id and returns its screen only after the status-dependent buttons
        /// are set.
        /// </summary>
        internal static TripViewModel Open(AppHarness app, MainViewModel main, int tripId)
        {
            main.ShowTrip(tripId.ToString());
            var trip = app.Screen<TripViewModel>();
            var shown = false; // the buttons are set last, by status
            // Because of |=, the flag stays true once CanComplete has changed, even if other
            // properties change afterwards.
            trip.PropertyChanged += (s, e) => shown |= e.PropertyName == nameof(trip.CanComplete);
            trip.ShowTrip();
            AppHarness.Until(() => shown);
            return trip;
        }

        /// <summary>
        /// Polls the whole accumulated output, so text printed earlier in the same test also
        /// satisfies the wait.
        /// </summary>
        internal static void Toasted(AppHarness app, string text) => AppHarness.Until(() => app.Output.ToString().Contains(text));

        /// <summary>Runs the steps on a device whose culture writes decimals with a comma and dates with dots.</summary>
        internal static void InGerman(Action steps)
        {
            // The current culture is kept so it can be restored; the finally block restores it
            // even when an assertion inside the steps throws, so later code does not run in de-DE.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { steps(); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void F1_TripListShowsTheDispatchedTrips()
        {
            var app = new AppHarness();
            LogIn(app).TripsList();
            var list = app.Screen<TripListViewModel>();
            list.ShowTripListCommand.Execute(null);
            // Only trips whose Origin is filled are counted, so the wait lasts until both seeded
            // trips show their places, not just until they are listed.
            AppHarness.Until(() => list.ActiveTrips.Concat(list.CompletedTrips).Count(t => t.Origin != "") == 2);
            var trip = list.ActiveTrips.Concat(list.CompletedTrips).Single(t => t.LoadReference == "LD-1001");
            Assert.Equal("Columbus, OH", trip.Origin);
            Assert.Equal("Cleveland, OH", trip.Destination);

            // Taps the trip through the presenter's text command, picking it by its index in
            // ActiveTrips the way a typed line would.
            app.Presenter.Execute($"do ShowTripCommand ActiveTrips[{list.ActiveTrips.IndexOf(trip)}]");
            // The seeded trip with load LD-1001 has id 1.
            Assert.Equal(1, app.Screen<TripViewModel>().TripId);
        }

        [Fact]
        public void F2_TripDetailsShowOrderAndStops()
        {
            var app = new AppHarness();
            var main = LogIn(app);
            // Stop names and phones come from the locally stored POIs, so the trip is opened only
            // after at least three are stored.
            AppHarness.Until(() => Mvx.Resolve<IPoiDataAccess>().SelectAll().Count() >= 3);
            var trip = Open(app, main, 1);
            Assert.Equal("Order # LD-1001", trip.IdString);
            Assert.Equal("Lakeside Foods", trip.ShipperName);
            Assert.Equal(new[] { "North Yard", "Lakeside Foods DC" }, trip.TripStopsPoi.Select(s => s.POI_Name));
            Assert.Equal("555-0100", trip.TripStopsPoi[0].ContactPhone);
        }

        [Fact]
        public void F2_TripDetailsReadTheServersWeightsOnACommaDevice()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            // The server holds the weight as the float 1250.5.
            var tripId = Dispatch(TripOrderStatus.Assigned, 1250.5f);
            InGerman(() =>
            {
                var trip = Open(app, main, tripId);
                // The display string follows the device culture and uses a comma, while the stop
                // weight keeps the exact float value.
                Assert.Equal("1250,5", trip.Weight);
                Assert.Equal(1250.5f, trip.TripStopsPoi[0].StopWeight);
            });
        }

        [Fact]
        public void F3_AcceptDeclineAndCompleteATrip()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            // Three separate trips, one for each action, so each status change is checked on a
            // trip of its own.
            int accepted = Dispatch(TripOrderStatus.Pending), declined = Dispatch(TripOrderStatus.Pending), running = Dispatch(TripOrderStatus.InProgress);

            Open(app, main, accepted).AcceptTripCommand.Execute(null);
            Toasted(app, "Accepted successfully");
            Assert.Equal(TripOrderStatus.Assigned, OnServer(accepted));

            Open(app, main, declined).RejectTripCommand.Execute(null);
            Toasted(app, "Declined successfully");
            Assert.Equal(TripOrderStatus.UnAssigned, OnServer(declined));
            // A declined trip is removed from the local trip store as well as being unassigned on
            // the server.
            AppHarness.Until(() => Mvx.Resolve<ITripDataAccess>().Select(declined) == null);

            var trip = Open(app, main, running);
            trip.CompleteTripCommand.Execute(null);
            Toasted(app, "Completed successfully");
            Assert.Equal(TripOrderStatus.Completed, OnServer(running));
            // Once the trip is completed, its Complete button is hidden.
            Assert.True(trip.HideComplete);
        }

        [Fact]
        public void F4_StartATripWithOdometerAndOnlyOneAtATime()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            // Both trips start as Assigned, so only the rule allowing one trip in progress at a
            // time can refuse the second.
            int first = Dispatch(TripOrderStatus.Assigned), second = Dispatch(TripOrderStatus.Assigned);

            Open(app, main, first).StartTripCommand.Execute(null);
            var start = app.Screen<StartTripViewModel>();
            // The odometer is typed as a string and reaches the server as the decimal 120500.
            start.Odometer = "120500";
            start.StartTripCommand.Execute(null);
            Toasted(app, "Started successfully");
            app.Screen<TripViewModel>();
            AppHarness.Until(() => Mvx.Resolve<ITripOrderContractV2>().Get(first).OdometerStart == 120500m);
            Assert.Equal(TripOrderStatus.InProgress, OnServer(first));

            Open(app, main, second).StartTripCommand.Execute(null);
            app.Screen<StartTripViewModel>().StartTripCommand.Execute(null);
            // The first trip is already in progress, so starting the second shows this toast and
            // leaves it Assigned.
            Toasted(app, "Do you have a trip already in progress?");
            Assert.Equal(TripOrderStatus.Assigned, OnServer(second));
        }

        [Fact]
        public void F5_ManualCheckinAtAStopIsStoredAndSent()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var tripId = Dispatch(TripOrderStatus.InProgress);
            var trip = Open(app, main, tripId);

            // The argument 0 is the stop index; the first stop is at POI 1, which the server check
            // below expects.
            trip.ShowManualCheckinCommand.Execute(0);
            var checkin = app.Screen<ManualCheckinViewModel>();
            Assert.True(checkin.ArriveEnabled);
            checkin.CheckInType = CheckInType.Arrive;
            checkin.Notes = "at the gate";
            checkin.SendCommand.Execute(null);

            // The check-in reaches the server with the trip, the stop's POI and the typed notes.
            AppHarness.Until(() => Mvx.Resolve<ITripCheckinContract>().Index().Any(c => c.TripId == tripId && c.POI_Id == 1 && c.Notes == "at the gate"));
            trip.ShowManualCheckinCommand.Execute(0);
            // After an arrival has been sent, reopening the same stop no longer offers Arrive.
            Assert.False(app.Screen<ManualCheckinViewModel>().ArriveEnabled);

            app.Screen<ManualCheckinViewModel>().RateCommand.Execute(null); // checks in, then rates the stop's shipper
            var rate = app.Screen<RateShippersViewModel>();
            // The rating page is for POI 1, the stop just checked in.
            AppHarness.Until(() => rate.Url.Contains("/Rate/1?token="));
        }

        [Fact]
        public void F6_F7_F8_WebPagesForShipperRatingsLoadTrackingAndTripDiary()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            // The token is escaped because the pages carry it escaped in their query strings.
            var token = Uri.EscapeDataString(Mvx.Resolve<ILoggedUser>().User.Token);

            main.RateShipper("2");
            var rate = app.Screen<RateShippersViewModel>();
            AppHarness.Until(() => rate.Url.EndsWith("/Rate/2?token=" + token));
            var load = Guid.NewGuid();
            main.ShowLoadTrack(load.ToString());
            // The load page carries the load's Guid and the device position.
            Assert.Contains("/Loads/Track/" + load + "?lat=", app.Screen<LoadCheckinViewModel>().Url);
            main.ShowTripActivity();
            Assert.EndsWith("/TripDiary/Index?token=" + token, app.Screen<TripActivityViewModel>().Url);

            InGerman(() =>
            {
                main.ShowLoadTrack(load.ToString());
                // Under de-DE the coordinates must still use a dot, or the pattern with \. fails.
                Assert.Matches(@"\?lat=-?\d+(\.\d+)?&long=-?\d+(\.\d+)?$", app.Screen<LoadCheckinViewModel>().Url);
                main.ShowShippers();
                Assert.Matches(@"&lat=-?\d+(\.\d+)?&long=-?\d+(\.\d+)?$", app.Screen<RateShippersViewModel>().Url);
            });
        }

        [Fact]
        public void F9_AddATripFromALoadNeedsOriginAndDestination_TheListShowsItAndBackLeavesTheForm()
        {
            var app = new AppHarness();
            // Starts the add-trip form from load LD-77 on a new driver, so only this trip carries
            // that load number.
            app.SignUp().CreateTripFromLoad("LD-77");
            var add = app.Screen<AddTripViewModel>();
            add.Origin = "Columbus, OH";
            add.SaveCommand.Execute(null);
            // With a destination missing, saving is refused with this toast.
            Toasted(app, "Please enter the origin and the destination of the trip.");

            add.Destination = "Dayton, OH";
            add.PickUpDate = new DateTime(2030, 5, 1);
            add.SaveCommand.Execute(null);
            var list = app.Screen<TripListViewModel>();
            // The saved trip reaches the server with the load number and the destination that was
            // typed.
            Assert.Contains(Mvx.Resolve<ITripOrderContractV2>().Index(), t => t.LoadNumber == "LD-77" && t.Destination == "Dayton, OH");
            list.ShowTripListCommand.Execute(null);
            AppHarness.Until(() => list.ActiveTrips.Any(t => t.LoadReference == "LD-77"));
            var trip = list.ActiveTrips.Single(t => t.LoadReference == "LD-77");
            // Origin, destination and pickup date are compared together as one tuple.
            Assert.Equal(("Columbus, OH", "Dayton, OH", new DateTime(2030, 5, 1)), (trip.Origin, trip.Destination, trip.PickUpDate));

            app.Presenter.Close(list);
            // Closing the list returns to the main screen, not to the add-trip form.
            Assert.IsType<MainViewModel>(app.Presenter.Current);

            ((MainViewModel)app.Presenter.Current).ShowAccount(); // signing in again loads the trip from the server alone
            app.Screen<UserProfileViewModel>().SignOutCommand.Execute(null);
            // Signs in again as the driver created by SignUp, whose address the harness keeps in
            // Email.
            LogIn(app, app.Email).TripsList();
            list = app.Screen<TripListViewModel>();
            list.ShowTripListCommand.Execute(null);
            AppHarness.Until(() => list.ActiveTrips.Any(t => t.LoadReference == "LD-77"));
            // The pickup date survives the round trip through the server.
            Assert.Equal(new DateTime(2030, 5, 1), list.ActiveTrips.Single(t => t.LoadReference == "LD-77").PickUpDate);
        }
    }
}
