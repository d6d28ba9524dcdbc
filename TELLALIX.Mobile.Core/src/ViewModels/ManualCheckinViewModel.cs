/*
 * Drives a manual check-in screen for one trip stop. Init takes a JSON-serialized TripStop, binds
 * it, and checks stored check-ins to decide whether arrive and depart are still allowed. The view
 * binds notes, odometer and check-in type. The send and rate commands both build a Checkin from
 * the stop, the logged user and the current location, and pass it to the manual check-in service
 * behind a preloader. Success raises CheckInSended and failure shows an alert; afterwards send
 * closes the view, while rate opens the shipper rating screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Checkins;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class ManualCheckinViewModel : SerializableBaseViewModel
    {
        /// <summary>
        /// Raised only from PerformSend, and only when Send reports true; the sender is this view
        /// model.
        /// </summary>
        public event EventHandler CheckInSended;
        private readonly IManualCheckin _manualCheckin;
        private readonly ILoggedUser _loggedUser;
        private readonly ICommand _rateCommand;
        private readonly ICommand _sendCommand;
        private CheckInType _checkInType;
        private TripStop _tripStop;
        private string _notes;
        /// <summary>
        /// Both flags are set only in Init and never raise a change notification of their own.
        /// </summary>
        private bool _arriveEnabled;
        private bool _departEnabled;
        /// <summary>
        /// Null means no reading was entered or the text did not parse as a decimal.
        /// </summary>
        private decimal? _odometer;
        private readonly ITripCheckinDataAccess _tripCheckinDataAccess;
        private readonly ICurrentLocation _currentLocation;

        public ManualCheckinViewModel(IManualCheckin manualCheckin, ICurrentLocation currentLocation,
            ILoggedUser loggedUser,
            ITripCheckinDataAccess tripCheckinDataAccess, IMvxJsonConverter mvxJsonConverter) : base(mvxJsonConverter)
        {
            _manualCheckin = manualCheckin;
            _currentLocation = currentLocation;
            _loggedUser = loggedUser;
            _rateCommand = new MvxCommand(DoRateCommand);
            _sendCommand = new MvxCommand(DoSendCommand);
            _tripCheckinDataAccess = tripCheckinDataAccess;
        }

        [UsedImplicitly]
        public TripStop TripStop
        {
            get { return _tripStop; }
            // LocationName and CityState read PointOfInterest, so a bound stop needs a non-null
            // PointOfInterest; RaiseAllPropertiesChanged refreshes every other binding as well.
            set
            {
                _tripStop = value;
                RaisePropertyChanged(() => LocationName);
                RaisePropertyChanged(() => CityState);
                RaiseAllPropertiesChanged();
            }
        }

        public bool DepartEnabled
        {
            get { return _departEnabled; }
        }

        public bool ArriveEnabled
        {
            get { return _arriveEnabled; }
        }

        [UsedImplicitly]
        public Location Location
        {
            get { return _currentLocation.Location; }
        }

        [UsedImplicitly]
        public string LatitudeString
        {
            // Formatting with Config.CultureInfo makes the decimal separator follow the app's
            // configured culture rather than the device's.
            get { return _currentLocation.Location.Lat.ToString(Config.CultureInfo); }
        }

        [UsedImplicitly]
        public string LongitudeString
        {
            get { return _currentLocation.Location.Lng.ToString(Config.CultureInfo); }
        }

        [UsedImplicitly]
        public string LocationName
        {
            get { return _tripStop.PointOfInterest.Name; }
        }

        [UsedImplicitly]
        public string CityState
        {
            // For City "Austin" and State "TX" this yields "Austin, TX".
            get { return string.Format("{0}, {1}", _tripStop.PointOfInterest.City, _tripStop.PointOfInterest.State); }
        }

        [UsedImplicitly]
        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                RaisePropertyChanged(() => Notes);
            }
        }

        public string Odometer
        {
            get
            {
                if (_odometer != null)
                {
                    return _odometer.ToString();
                }
                // An empty string lets the bound field show blank when no reading is held.
                return "";
            }
            set
            {
                // Blank input clears the reading and returns before the change notification below.
                if (string.IsNullOrWhiteSpace(value))
                {
                    _odometer = null;
                    return;
                }

                decimal tmp;
                // The one-argument TryParse uses the current culture. With a dot separator,
                // "1500.5" stores 1500.5, while "12a" fails and clears the value.
                if (decimal.TryParse(value, out tmp))
                {
                    _odometer = tmp;
                }
                else
                {
                    _odometer = null;
                }
                RaisePropertyChanged(() => Odometer);
            }
        }

        [UsedImplicitly]
        public string CheckInTypeString
        {
            get { return _checkInType.ToString(); }
        }

        public CheckInType CheckInType
        {
            get { return _checkInType; }
            set
            {
                _checkInType = value;
                RaisePropertyChanged(() => CheckInType);
                RaisePropertyChanged(() => CheckInTypeString);
            }
        }

        [UsedImplicitly]
        public ICommand RateCommand
        {
            get { return _rateCommand; }
        }

        [UsedImplicitly]
        public ICommand SendCommand
        {
            get { return _sendCommand; }
        }

        /// <summary>
        /// async void fits the Action that MvxCommand takes; PerformSend catches its own
        /// exceptions. Navigation happens after the send attempt whatever its result, passing the
        /// stop's PoiId as a string.
        /// </summary>
        private async void DoRateCommand()
        {
            await PerformSend();
            DoShowViewModel<RateShippersViewModel>(new
                {
                    action = RateShippersViewModel.RateAction.Rate,
                    shipperId = TripStop.PoiId.ToString()
                });
        }

        private async void DoSendCommand()
        {
            await PerformSend();
            DoCloseCommand();
        }

        private async Task PerformSend()
        {
            try
            {
                // Send catches its own failures and returns false, so Result is false for any
                // failed check-in.
                var sendTask = await DialogServiceExtensions.ShowPreloaderAsync(async () => await Send());
                if (sendTask.Result)
                {
                    var handler = CheckInSended;
                    if (handler != null) handler(this, new EventArgs());
                }
                else
                {
                    DialogServiceExtensions.ShowAlertWithOkBtn("Error occured during check in.");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the calling command still closes or
                // navigates.
                ex.Log();
            }
        }

        [UsedImplicitly]
        public void Init(string parameter)
        {
            // With no parameter, TripStop stays unset and both flags stay false.
            if (string.IsNullOrEmpty(parameter))
                return;

            var ts = DeserializeFromJson<TripStop>(parameter);
            TripStop = ts;

            // The stored type is an int, hence the enum cast. A stored Arrive row for this trip
            // and PoiId disables arrive but leaves depart enabled, and the other way round.
            _arriveEnabled =
                !_tripCheckinDataAccess.SelectWhere(
                    x => x.CheckInType == (int) CheckInType.Arrive && x.PoiId == _tripStop.PoiId && x.TripId == _tripStop.TripId)
                    .Any();

            _departEnabled =
                !_tripCheckinDataAccess.SelectWhere(
                    x => x.CheckInType == (int) CheckInType.Depart && x.PoiId == _tripStop.PoiId && x.TripId == _tripStop.TripId)
                    .Any();
        }

        private async Task<bool> Send()
        {
            try
            {
                // The same user id fills both CreatedBy and DriverId.
                var loggedUserId = _loggedUser.User.Id;
                var checkin = new Checkin
                    {
                        CheckInType = _checkInType,
                        Created = DateTime.UtcNow,
                        CreatedBy = loggedUserId,
                        Location = _currentLocation.Location,
                        Notes = _notes,
                        PoiId = _tripStop.PoiId,
                        TripId = _tripStop.TripId,
                        DriverId = loggedUserId,
                        Odometer = _odometer,
                    };
                return await _manualCheckin.DoCheckin(checkin);
            }
            catch (Exception ex)
            {
                ex.Log();
                // Any failure while building or sending becomes false, which PerformSend turns
                // into the error alert.
                return false;
            }
        }
    }
}
