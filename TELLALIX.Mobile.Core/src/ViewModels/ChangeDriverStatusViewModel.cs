/*
 * Lets the driver pick a new duty status, a start time for today, a note and a city/state, and
 * then records the change. On construction it takes the current status from the logged user and
 * starts a background location lookup. That lookup subscribes RetrieveGeocode to the location
 * service, and RetrieveGeocode fills City and State from the first geocoded address. Executing
 * ChangeStatusCommand runs ChangeStatus in the background behind a preloader and closes the view
 * at once. ChangeStatus builds ChangeDriverStatusData from the bound fields, hands it to the
 * logged user, then triggers the audit check, notifications, log header update and log sync.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;
using Location = TELLALIX.Mobile.Core.Entities.DTO.Location;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.DataLayer;

namespace TELLALIX.Mobile.Core.ViewModels
{
    [UsedImplicitly]
    public class ChangeDriverStatusViewModel : BaseViewModel, IAnalytical
    {
        private readonly ILoggedUser _loggedUser;
        private readonly ICurrentLocation _currentLocation;
        private readonly ILocationService _locationService;
        private readonly ISyncService _syncService;
        private readonly ICommand _changeStatusCommand;
        private readonly ICommand _setDrivingCommand;
        private readonly ICommand _setSleeperCommand;
        private readonly ICommand _setOnDutyCommand;
        private readonly ICommand _setOffDutyCommand;
        private readonly ICommand _getCurrentLocation;
        private readonly ICommand _voiceToText;
        private readonly INotificationManager _notificationManager;
        private readonly ILogHeaderDataLayer _logHeaderService;
        private readonly IGeocoder _geocoder;
        private readonly ILogAuditErrorService _logAuditErrorService;
        /// <summary>
        /// Raised by VoiceToText, so the platform view can start speech input; nothing happens when
        /// no handler is attached.
        /// </summary>
        public event EventHandler StartVoiceToText;
        /// <summary>
        /// City, note and state start empty rather than null, so ChangeStatus sends empty strings
        /// if the user never sets them and no geocode arrives.
        /// </summary>
        private string _city = string.Empty;
        private string _note = string.Empty;
        private string _state = string.Empty;
        /// <summary>
        /// Stays OffDuty only when no user is logged in; otherwise the constructor overwrites it
        /// with the user's current status.
        /// </summary>
        private DriverStatus _driverStatus = DriverStatus.OffDuty;
        /// <summary>
        /// Only a time of day; ChangeStatus adds it to today's home-zone date to get the full start
        /// moment.
        /// </summary>
        private TimeSpan _selectedDriverStatusStartTime;
        public ChangeDriverStatusViewModel(ICurrentLocation currentLocation, ILocationService locationService, ILoggedUser loggedUser, ISyncService syncService, ILogHeaderDataLayer logHeaderService, IGeocoder geocoder, INotificationManager notificationManager, ILogAuditErrorService logAuditErrorService)
        {
            _currentLocation = currentLocation;
            _locationService = locationService;
            _loggedUser = loggedUser;
            _syncService = syncService;
            _logHeaderService = logHeaderService;
            _geocoder = geocoder;
            _notificationManager = notificationManager;
            _logAuditErrorService = logAuditErrorService;
            // Defaults the picker to the current time of day in the home zone, so an unchanged
            // picker means the status starts now.
            _selectedDriverStatusStartTime = (DateTime.UtcNow).FromUtcToHome().TimeOfDay;

            _changeStatusCommand = new MvxCommand(DoChangeStatusCommand);
            _setDrivingCommand = new MvxCommand(DoSetDrivingCommand);
            _setSleeperCommand = new MvxCommand(DoSetSleeperCommand);
            _setOnDutyCommand = new MvxCommand(DoSetOnDutyCommand);
            _setOffDutyCommand = new MvxCommand(DoSetOffDutyCommand);
            _getCurrentLocation = new MvxCommand(DoGetCurrentLocation);
            _voiceToText = new MvxCommand(DoVoiceToText);

            // The user's status is read only when a user object exists, which keeps the OffDuty
            // default otherwise.
            if (_loggedUser.User != null)
            {
                _driverStatus = _loggedUser.DriverStatus;
            }

            // Starts the lookup immediately, so City and State can be filled before the driver
            // submits.
            DoGetCurrentLocation();
        }

        private void DoVoiceToText()
        {
            // Copies the delegate to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null to invoke.
            var startVoiceToTextHandler = StartVoiceToText;
            if (startVoiceToTextHandler == null)
            {
                return;
            }
            startVoiceToTextHandler(this, EventArgs.Empty);
        }
        private void DoGetCurrentLocation()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Subscribes before requesting the fix, so an update raised during
                    // GetBestLocationImmediate is not missed.
                    _locationService.LocationUpdated += RetrieveGeocode;
                    _locationService.GetBestLocationImmediate();
                }
                catch (Exception ex)
                {
                    ex.Log();
                    // Failures are logged and shown as a toast; City and State then keep whatever
                    // values they had.
                    DialogServiceExtensions.ToastAsync("Unable to determine current location.");
                }
            });
        }

        private void RetrieveGeocode(object sender, EventArgs e)
        {
            // Unsubscribes first, so each subscription from DoGetCurrentLocation handles exactly
            // one location update.
            _locationService.LocationUpdated -= RetrieveGeocode;
            var location = _currentLocation.Location;
            // An undefined location ends the handler without geocoding and leaves City and State
            // unchanged.
            if (!location.IsDefined())
            {
                return;
            }
            var addresses = _geocoder.GetFromLocation(location.Lat, location.Lng);
            // With no addresses returned, the existing City and State are kept.
            if (!addresses.Any())
            {
                return;
            }
            var first = addresses.First();
            // Assigning through the properties raises change notifications, so bound fields show
            // the geocoded values.
            City = first.City;
            State = first.State;
        }

        /// <summary>
        /// Fixed label reported for this screen through IAnalytical.
        /// </summary>
        public string AnalyticEvent
        {
            get { return "Top menu change status"; }
        }

        public DriverStatus DriverStatus
        {
            get { return _driverStatus; }
            set
            {
                _driverStatus = value;
                RaisePropertyChanged(() => DriverStatus);
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                _note = value;
                RaisePropertyChanged(() => Note);
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                _city = value;
                RaisePropertyChanged(() => City);
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        [UsedImplicitly]
        public ICommand ChangeStatusCommand
        {
            get { return _changeStatusCommand; }
        }

        [UsedImplicitly]
        public ICommand SetDrivingCommand
        {
            get { return _setDrivingCommand; }
        }

        [UsedImplicitly]
        public ICommand SetSleeperCommand
        {
            get { return _setSleeperCommand; }
        }

        [UsedImplicitly]
        public ICommand SetOnDutyCommand
        {
            get { return _setOnDutyCommand; }
        }

        [UsedImplicitly]
        public ICommand SetOffDutyCommand
        {
            get { return _setOffDutyCommand; }
        }

        public ICommand GetCurrentLocation
        {
            get { return _getCurrentLocation; }
        }

        public ICommand VoiceToText
        {
            get { return _voiceToText; }
        }

        public TimeSpan SelectedDriverStatusStartTime
        {
            get { return _selectedDriverStatusStartTime; }
            set
            {
                _selectedDriverStatusStartTime = value;
                RaisePropertyChanged(() => SelectedDriverStatusStartTime);
            }
        }

        private void DoChangeStatusCommand()
        {
            // The preloader and ChangeStatus run on a background task, and this method does not
            // wait for them.
            Task.Factory.StartNew(()
                =>
                DialogServiceExtensions.ShowPreloaderAsync(ChangeStatus));
            // The close runs at once, while the status change may still be in progress.
            CloseCommand.Execute(null);
        }

        private void DoSetDrivingCommand()
        {
            DriverStatus = DriverStatus.Driving;
        }

        private void DoSetSleeperCommand()
        {
            DriverStatus = DriverStatus.Sleeper;
        }

        private void DoSetOnDutyCommand()
        {
            DriverStatus = DriverStatus.OnDuty;
        }

        private void DoSetOffDutyCommand()
        {
            DriverStatus = DriverStatus.OffDuty;
        }

        private void ChangeStatus()
        {
            try
            {
                Location currentLocation = _currentLocation.Location;

                // Uses the home-zone date, so the log day and the status start follow the driver's
                // home time rather than UTC.
                var logDate = DateTime.UtcNow.FromUtcToHome().Date;
                // For example, if today's home date is D and the picker holds 08:30, statusStart
                // is D 08:30 in home time; FromHomeToUtc then converts it to UTC for StatusTime.
                var statusStart = logDate.Add(SelectedDriverStatusStartTime);
                // Note, City and State are trimmed only when non-empty; null or empty values are
                // passed through unchanged.
                var changeDriverStatusData = new ChangeDriverStatusData
                {
                    City = !String.IsNullOrEmpty(_city) ? _city.Trim() : _city,
                    DriverStatus = _driverStatus,
                    Location = currentLocation,
                    Notes = !String.IsNullOrEmpty(_note) ? _note.Trim() : _note,
                    State = !String.IsNullOrEmpty(_state) ? _state.Trim() : _state,
                    StatusTime = statusStart.FromHomeToUtc()
                };

                // The status change is applied first, and the audit check, notifications, header
                // and sync calls that follow act on the updated status.
                _loggedUser.ChangeStatus(changeDriverStatusData);

                // Fire-and-forget: the audit error check is not awaited, so its result does not
                // delay the remaining steps.
                _logAuditErrorService.CheckForErrorsAsync().Forget();

                _notificationManager.ScheduleNotifications(_driverStatus);
                // Acts on the log header for the same home-zone date used to build the status
                // start.
                _logHeaderService.UnsignLogHeader(logDate, _loggedUser.User);
                _syncService.SyncLogs();
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, and the steps after the failing call are
                // skipped; the view has already closed by then.
                ex.Log();
            }
        }
    }
}
