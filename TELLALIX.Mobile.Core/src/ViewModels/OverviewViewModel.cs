/*
 * Drives a driver dashboard screen with hours-of-service gauges, weekly trip totals, the current
 * trip and shipper pick lists for rating and check-in. Init loads data on a background task: fleet
 * status, this week's trips, the current trip's stops and their points of interest, and then
 * totals formatted as text. DoInitialization fills in a missing user time zone, saves it locally
 * and pushes it to the server, and GetOverviewParametersCommand refreshes the driving and shift
 * gauges. Shipper lists are display strings built in Init and matched back to POIs by the same
 * format when the user picks one, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using SQLite.Net;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TripStop = TELLALIX.Mobile.Core.Entities.DTO.TripStop;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// View model behind the dashboard; it reports itself to analytics under the name returned by
    /// AnalyticEvent.
    /// </summary>
    public class OverviewViewModel
        : SerializableBaseViewModel, Analytics.IAnalytical
    {
        /// <summary>
        /// Raised by RateCommand so the view can open its rate-shipper picker; the picker's choice
        /// comes back through SelectedRateShipper.
        /// </summary>
        public event EventHandler OpenRateShippersList;
        /// <summary>
        /// Raised by CheckinCommand so the view can open its check-in picker; the choice comes back
        /// through SelectedCheckinShipper.
        /// </summary>
        public event EventHandler OpenCheckinShippersList;

        private readonly ILoggedUser _loggedUser;
        private readonly IRecapTable _recapTable;

        private readonly ICommand _getOverviewParametersCommand;
        private readonly ICommand _tripDetailsCommand;
        private readonly ICommand _rateCommand;
        private readonly ICommand _checkinCommand;
        private readonly ICommand _addTripCommand;
        private readonly ICommand _searchShipperCommand;

        /// <summary>
        /// Gauge values in minutes, filled by DoGetOverviewParametersCommand; the matching
        /// properties have no setters, so change notice is raised there by hand.
        /// </summary>
        private double _shiftValue;
        private double _shiftMaxValue;
        private double _drivingValue;
        private double _drivingMaxValue;
        /// <summary>
        /// Shown until the first recap refresh replaces them with formatted remaining time.
        /// </summary>
        private string _drivingTimeLeft = "00:00";
        private string _shiftTimeLeft = "00:00";

        private string _earningsString;
        private string _milesString;
        private readonly ITripOrderService _tripOrderService;
        /// <summary>
        /// This week's trips plus the current trip if it was not among them; TripsCount,
        /// TripsString and the totals in Init all read this list.
        /// </summary>
        private List<TripOrder> _trips = new List<TripOrder>();
        private TripOrder _currentTrip;

        private string _perMileString;
        private string _currentTripDescription;
        private string _currentTripStopsCount;
        private bool _hasCurrentTrip;

        /// <summary>
        /// Every pick list starts with a "None" entry, which is also the value a selection is reset
        /// to after it is handled.
        /// </summary>
        private List<string> _rateShippers = new List<string>
        {
            "None"
        };
        private readonly IPoiDataAccess _poiDataAccess;
        /// <summary>
        /// POIs for the current trip's stops, found in Init; selections are matched against these
        /// by their display string.
        /// </summary>
        private List<Poi> _pois = new List<Poi>();
        private List<string> _checkinShippers = new List<string>
        {
            "None"
        };
        private string _selectedRateShipper;
        private string _selectedCheckinShipper;
        /// <summary>
        /// Current trip's stops ordered by arrival; check-in looks up the stop for the chosen POI
        /// here.
        /// </summary>
        private List<TripStop> _stopsForTrip = new List<TripStop>();
        private bool _canCheckIn;
        private string _info = string.Empty;
        private readonly IDriverTrips _driverTrips;
        private readonly IDriverCompanyContract _driverCompanyContract;

        public OverviewViewModel(IRecapTable recapTable,
                                ILoggedUser loggedUser,
                                ITripOrderService tripOrderService,
                                IPoiDataAccess poiDataAccess,
                                IMvxJsonConverter mvxJsonConverter,
                                IDriverTrips driverTrips,
                                IDriverCompanyContract driverCompanyContract)
            : base(mvxJsonConverter)
        {
            _recapTable = recapTable;
            _loggedUser = loggedUser;
            _poiDataAccess = poiDataAccess;
            _driverTrips = driverTrips;
            Info = @"Welcome to the BETA version of CDL Warrior. Please send comments and feedback to: feedback@vendor.example";

            _tripOrderService = tripOrderService;

            // Set through the fields rather than the setters, because the setters start navigation
            // for any value other than "None".
            _selectedCheckinShipper = "None";
            _selectedRateShipper = "None";

            // Each command wraps a parameterless handler in this class; none has a can-execute
            // check.
            _getOverviewParametersCommand = new MvxCommand(DoGetOverviewParametersCommand);
            _tripDetailsCommand = new MvxCommand(DoTripDetailsCommand);
            _rateCommand = new MvxCommand(DoRateCommand);
            _checkinCommand = new MvxCommand(DoCheckinCommand);
            _addTripCommand = new MvxCommand(DoAddTripCommand);
            _searchShipperCommand = new MvxCommand(DoSearchShippersCommand);
            _driverCompanyContract = driverCompanyContract;
        }

        /// <summary>
        /// Opens the shipper screen in nearby-search mode with no shipper chosen.
        /// </summary>
        private void DoSearchShippersCommand()
        {
            DoShowViewModel<RateShippersViewModel>(new { action = RateShippersViewModel.RateAction.Nearby, shipperId = (int?)null });
        }

        private void DoAddTripCommand()
        {
            DoShowViewModel<AddTripViewModel>(new { from = "trips" });
        }

        /// <summary>
        /// Does nothing when no view has subscribed, so the command is a no-op until the picker is
        /// wired up.
        /// </summary>
        private void DoCheckinCommand()
        {
            if (OpenCheckinShippersList == null)
            {
                return;
            }

            OpenCheckinShippersList(this, EventArgs.Empty);
        }

        private void DoRateCommand()
        {
            if (OpenRateShippersList == null)
            {
                return;
            }

            OpenRateShippersList(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens trip details for the current trip; without one loaded by Init the command does
        /// nothing.
        /// </summary>
        private void DoTripDetailsCommand()
        {
            if (_currentTrip == null)
            {
                return;
            }

            var currentTripId = _currentTrip.Id;
            DoShowViewModel<TripViewModel>(new { tripId = currentTripId });
        }

        public string AnalyticEvent
        {
            get { return "Dashboard screen"; }
        }

        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
                RaisePropertyChanged(() => Info);
            }
        }

        /// <summary>
        /// Options for rating: every POI found for the current trip's stops, after "None".
        /// </summary>
        public List<string> RateShippers
        {
            get
            {
                return _rateShippers;
            }
            set
            {
                _rateShippers = value;
                RaisePropertyChanged(() => RateShippers);
            }
        }

        /// <summary>
        /// Options for check-in: POIs of the current trip not yet checked in, after "None".
        /// </summary>
        public List<string> CheckinShippers
        {
            get
            {
                return _checkinShippers;
            }
            set
            {
                _checkinShippers = value;
                RaisePropertyChanged(() => CheckinShippers);
            }
        }

        public double MaxDriving
        {
            get { return _drivingMaxValue; }
        }

        public double MaxShift
        {
            get { return _shiftMaxValue; }
        }

        public double DrivingValue
        {
            get { return _drivingValue; }
        }

        public double ShiftValue
        {
            get { return _shiftValue; }
        }

        public string DrivingTimeLeft
        {
            get
            {
                return _drivingTimeLeft;
            }
        }

        public string ShiftTimeLeft
        {
            get
            {
                return _shiftTimeLeft;
            }
        }

        public string EarningsString
        {
            get
            {
                return _earningsString;
            }
            set
            {
                _earningsString = value;
                RaisePropertyChanged(() => EarningsString);
            }
        }

        public string MilesString
        {
            get
            {
                return _milesString;
            }
            set
            {
                _milesString = value;
                RaisePropertyChanged(() => MilesString);
            }
        }

        public string PerMileString
        {
            get
            {
                return _perMileString;
            }
            set
            {
                _perMileString = value;
                RaisePropertyChanged(() => PerMileString);
            }
        }

        public int TripsCount
        {
            get { return _trips.Count; }
        }

        /// <summary>
        /// Label for the trip count: "Trip" only when there is exactly one, "Trips" otherwise,
        /// including zero.
        /// </summary>
        public string TripsString
        {
            get
            {
                return _trips.Count == 1 ? "Trip" : "Trips";
            }
        }

        public string CurrentTripDescription
        {
            get
            {
                return _currentTripDescription;
            }
            set
            {
                _currentTripDescription = value;
                RaisePropertyChanged(() => CurrentTripDescription);
            }
        }

        public bool HasCurrentTrip
        {
            get
            {
                return _hasCurrentTrip;
            }
            set
            {
                _hasCurrentTrip = value;
                RaisePropertyChanged(() => HasCurrentTrip);
            }
        }

        public string CurrentTripStopsCount
        {
            get
            {
                return _currentTripStopsCount;
            }
            set
            {
                _currentTripStopsCount = value;
                RaisePropertyChanged(() => CurrentTripStopsCount);
            }
        }

        /// <summary>
        /// Setting any value other than "None" opens the rating screen for the matching POI and
        /// then resets the selection.
        /// </summary>
        public string SelectedRateShipper
        {
            get
            {
                return _selectedRateShipper;
            }
            set
            {
                _selectedRateShipper = value;
                RaisePropertyChanged(() => SelectedRateShipper);
                OpenRateShipper();
            }
        }

        /// <summary>
        /// The POI is looked up before the selection is reset, since the reset overwrites
        /// SelectedRateShipper; the reset re-enters this method through the setter, which then
        /// returns at once on "None". With two POIs giving the same string, the first one wins. A
        /// string that matches no POI only resets the selection.
        /// </summary>
        private void OpenRateShipper()
        {
            if (SelectedRateShipper == "None")
            {
                return;
            }

            // Must use the same "Name - City, St" format as Init, e.g. "Depot - Dallas, TX", or no
            // POI will match.
            var poi = _pois.FirstOrDefault(x => string.Format("{0} - {1}, {2}", x.PoiName, x.PoiCity, x.PoiSt) == SelectedRateShipper);
            SelectedRateShipper = "None";
            if (poi == null)
            {
                return;
            }

            // The shipper id goes over as a string here, while the search command passes a null
            // int.
            DoShowViewModel<RateShippersViewModel>(new
            {
                action = RateShippersViewModel.RateAction.Rate,
                shipperId = poi.Id.ToString()
            });
        }

        /// <summary>
        /// Works like SelectedRateShipper but leads to manual check-in for the matching stop.
        /// </summary>
        public string SelectedCheckinShipper
        {
            get
            {
                return _selectedCheckinShipper;
            }
            set
            {
                _selectedCheckinShipper = value;
                RaisePropertyChanged(() => SelectedCheckinShipper);
                OpenCheckinShipper();
            }
        }

        /// <summary>
        /// True when the check-in list holds at least one shipper beyond "None"; set in Init.
        /// </summary>
        public bool CanCheckIn
        {
            get { return _canCheckIn; }
            set
            {
                _canCheckIn = value;
                RaisePropertyChanged(() => CanCheckIn);
            }
        }

        /// <summary>
        /// Two lookups must both succeed: the display string to a POI, then the POI to a stop of
        /// the current trip. Either failing just leaves the selection reset to "None".
        /// </summary>
        private void OpenCheckinShipper()
        {
            if (SelectedCheckinShipper == "None")
            {
                return;
            }

            var poi = _pois.FirstOrDefault(x => string.Format("{0} - {1}, {2}", x.PoiName, x.PoiCity, x.PoiSt) == SelectedCheckinShipper);
            SelectedCheckinShipper = "None";
            if (poi == null)
            {
                return;
            }
            var stop = _stopsForTrip.FirstOrDefault(x => x.PoiId == poi.Id);
            if (stop == null)
            {
                return;
            }

            // The stop, with its attached POI data from Init, is sent as JSON under the
            // "parameter" key, the form ManualCheckinViewModel receives.
            var serializedStop = SerializeToJson(stop);
            var parameters = new Dictionary<string, string>
            {
                { "parameter", serializedStop }
            };

            DoShowViewModel<ManualCheckinViewModel>(parameters);
        }

        #region Commands

        public ICommand GetOverviewParametersCommand
        {
            get { return _getOverviewParametersCommand; }
        }

        public ICommand TripDetailsCommand
        {
            get { return _tripDetailsCommand; }
        }

        public ICommand RateCommand
        {
            get { return _rateCommand; }
        }

        public ICommand CheckinCommand
        {
            get { return _checkinCommand; }
        }

        public ICommand AddTripCommand
        {
            get { return _addTripCommand; }
        }

        public ICommand SearchShippersCommand
        {
            get { return _searchShipperCommand; }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Fills in a time zone only when the user has none; a user who already has one is left
        /// untouched.
        /// </summary>
        public void DoInitialization()
        {
            if (_loggedUser == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_loggedUser.User.TimeZoneId))
            {
                var defaultTimeZone = "US/Eastern";
                var timeZoneNow = TimeZoneInfo.Local;
                // Maps the local zone's display name to an Olson id; when the lookup returns null
                // the fixed default is used.
                var olsonStyle = TimeZoneLookup.GetTimeZoneFromOlson(timeZoneNow.DisplayName);
                TimeZoneId = olsonStyle ?? defaultTimeZone;
                DoSetTimeZone();
            }
        }

        /// <summary>
        /// Runs all loading on a worker task; an exception thrown there surfaces at the await and
        /// is logged, leaving earlier state in place.
        /// </summary>
        public async void Init()
        {
            try
            {
                await Task.Factory.StartNew(() =>
                                      {
                                          // Runs first so the fleet flag on the user is updated
                                          // before the trips are read.
                                          CheckDriverFleetRelationship();

                                          _trips = _tripOrderService
                                              .GetTripsForCurrentWeek()
                                              .ToList();
                                          _currentTrip = _tripOrderService.GetCurrentTrip();
                                          HasCurrentTrip = _currentTrip != null;
                                          if (_currentTrip != null)
                                          {
                                              // Adds the current trip when it falls outside this
                                              // week, so it still counts toward the totals.
                                              if (!_trips.Any(x => x.Id == _currentTrip.Id))
                                              {
                                                  _trips.Add(_currentTrip);
                                              }

                                              _stopsForTrip = _tripOrderService
                                                  .GetStopsForTrip(_currentTrip.Id)
                                                  .OrderBy(x => x.Arrival)
                                                  .ToList();
                                              var stopsCount = _stopsForTrip.Count;

                                              var pois = new List<Poi>();
                                              // Attaches each stop's POI and gathers the found
                                              // POIs; a stop whose POI is missing locally stays in
                                              // the stop list but is offered in no pick list.
                                              foreach (var stop in _stopsForTrip)
                                              {
                                                  var poi =
                                                      _poiDataAccess.SelectWhere(x => stop.PoiId == x.Id)
                                                          .FirstOrDefault();
                                                  if (poi != null)
                                                  {
                                                      stop.PointOfInterest = poi.ToDto();
                                                      pois.Add(poi);
                                                  }
                                              }

                                              _pois = pois;
                                              var checkinShippersStrings = new List<string>
                                              {
                                                  "None"
                                              };
                                              var rateShippersStrings = new List<string>
                                              {
                                                  "None"
                                              };
                                              foreach (var poi in _pois)
                                              {
                                                  // Every POI can be rated, but only POIs not yet
                                                  // checked in for this trip are offered for check-in.
                                                  var alreadyCheckin = _driverTrips.HasCheckedIn(_currentTrip.Id, poi.Id);
                                                  var poiString = string.Format("{0} - {1}, {2}", poi.PoiName, poi.PoiCity, poi.PoiSt);
                                                  rateShippersStrings.Add(poiString);
                                                  if (!alreadyCheckin)
                                                  {
                                                      checkinShippersStrings.Add(poiString);
                                                  }
                                              }

                                              CheckinShippers = checkinShippersStrings;
                                              // The count includes "None", so 1 means no shipper
                                              // is left to check in.
                                              CanCheckIn = CheckinShippers.Count > 1;
                                              RateShippers = rateShippersStrings;
                                              CurrentTripDescription = _tripOrderService.GetSummary(_currentTrip.Id);
                                              // E.g. one stop gives "1 stop", three give "3
                                              // stops".
                                              CurrentTripStopsCount = string.Format("{0} {1}", stopsCount,
                                                  stopsCount == 1 ? "stop" : "stops");
                                          }

                                          // These two are computed from _trips and have no
                                          // setters, so the change notice is raised here by hand.
                                          RaisePropertyChanged(() => TripsCount);
                                          RaisePropertyChanged(() => TripsString);
                                          // "C0" gives currency with no decimals in the current
                                          // culture.
                                          EarningsString = _trips.Sum(x => x.TotalPay).GetValueOrDefault().ToString("C0");
                                          // Empty and loaded paid miles are added with missing
                                          // values as zero; "#,0" gives a whole number with
                                          // thousands separators, e.g. 12345 as "12,345".
                                          MilesString = _trips.Sum(x => x.EmptyPaidMiles.GetValueOrDefault() + x.LoadedPaidMiles.GetValueOrDefault()).ToString("#,0");
                                          // Pay divided by total paid miles, e.g. 1500 over 600
                                          // miles gives 2.50 as currency; with zero miles it shows
                                          // zero so there is no division by zero.
                                          PerMileString = _trips.Sum(x => x.EmptyPaidMiles.GetValueOrDefault() + x.LoadedPaidMiles.GetValueOrDefault()) > 0
                                              ? (_trips.Sum(x => x.TotalPay) / _trips.Sum(x => x.EmptyPaidMiles.GetValueOrDefault() + x.LoadedPaidMiles.GetValueOrDefault())).GetValueOrDefault().ToString("C2")
                                              : new decimal(0).ToString("C2");
                                      }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Initialization of OverviewViewModel failed");
            }
        }

        /// <summary>
        /// Marks the user as a fleet driver when any company contract is active now; on failure the
        /// error is logged and the flag keeps its prior value.
        /// </summary>
        private void CheckDriverFleetRelationship()
        {
            try
            {
                var driverCompanies = _driverCompanyContract.Index(null);
                _loggedUser.User.IsFleetDriver = driverCompanies.Any(
                    x =>
                    {
                        // Active means no begin date or one already reached, and no end date or
                        // one still ahead; dates are compared in UTC.
                        if (!x.BeginDate.HasValue || x.BeginDate <= DateTime.UtcNow)
                        {
                            if (x.EndDate.HasValue)
                            {
                                return x.EndDate > DateTime.UtcNow;
                            }
                            return true;
                        }
                        return false;
                    });
            }
            catch (Exception ex)
            {
               ex.Log();
            }
        }

        /// <summary>
        /// Time zone id picked by DoInitialization and read by DoSetTimeZone.
        /// </summary>
        public string TimeZoneId { get; set; }

        /// <summary>
        /// Saves the zone on the in-memory user and the local record, flagging that record as
        /// needing sync before anything is sent. The server update then runs in the background, and
        /// only a successful profile change clears the flag, so a failed or refused update leaves
        /// it flagged.
        /// </summary>
        private void DoSetTimeZone()
        {
            try
            {
                var user = _loggedUser.User;
                user.TimeZoneId = TimeZoneId;
                // Resolved from the container here rather than passed into the constructor.
                var userAccess = ContainerExtensions.Resolve<IUserDataAccess>();
                var dbUser = userAccess.Select(user.Id);
                dbUser.TimeZoneId = user.TimeZoneId;
                dbUser.NeedSync = true;
                userAccess.Update(dbUser, true);

                _loggedUser.User = user;
                // Not awaited, so this method returns before the server answers; errors inside the
                // task are logged there.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var authorize = ContainerExtensions.Resolve<IAuthorize>();
                        var profileChangingResult = authorize.ChangeProfile(user);
                        if (!profileChangingResult)
                        {
                            return;
                        }
                        dbUser.NeedSync = false;
                        userAccess.Update(dbUser, true);
                    }
                    catch (Exception ex)
                    {
                        ex.LogWithContext("Error while changing user profile/setting time zone");
                    }
                });
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Error while setting using time zone");
            }
        }

        /// <summary>
        /// Refreshes the driving and shift gauges from the recap table. It does nothing until the
        /// user has a nonzero id and a time zone, which DoInitialization can supply.
        /// </summary>
        private void DoGetOverviewParametersCommand()
        {
            try
            {
                if (_loggedUser.User.Id == 0 || string.IsNullOrWhiteSpace(_loggedUser.User.TimeZoneId))
                {
                    return;
                }

                var tableRecap = _recapTable.GetCurrentTimeStatistic();
                var shiftLeft = tableRecap.ShiftLeft;
                var drivingLeft = tableRecap.DrivingLeft;

                // Values and maxima are kept in minutes so each gauge is the remaining time
                // against its maximum.
                _shiftValue = shiftLeft.TotalMinutes;
                _drivingValue = drivingLeft.TotalMinutes;
                _shiftMaxValue = tableRecap.ShiftMax.TotalMinutes;
                _drivingMaxValue = tableRecap.DrivingMax.TotalMinutes;

                _shiftTimeLeft = shiftLeft.ToReportTime();
                _drivingTimeLeft = drivingLeft.ToReportTime();

                // The gauge properties are read-only, so each gets its change notice here after
                // all fields are set.
                RaisePropertyChanged(() => MaxDriving);
                RaisePropertyChanged(() => MaxShift);
                RaisePropertyChanged(() => DrivingValue);
                RaisePropertyChanged(() => ShiftValue);
                RaisePropertyChanged(() => DrivingTimeLeft);
                RaisePropertyChanged(() => ShiftTimeLeft);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
