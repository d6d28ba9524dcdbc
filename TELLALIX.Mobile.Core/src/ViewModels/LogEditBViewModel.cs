/*
 * View model for a day's driver log edit screen: it loads the day's duty-status events, lets the
 * user pick one and change its status, city, state and note, and saves the list back. When the log
 * date changes, OnLogDateChanged fetches the events into three lists: Statuses, DutyStatuses (the
 * one that is edited and saved) and the observable StatusesList, which also raises
 * StatusesListUpdated. Selecting an event copies its fields into the SelectedDriverStatus*
 * properties, and the On, SB, DR, Off and GetCurrentLocation commands change those properties.
 * SaveCommand writes the trimmed city, state and note into DutyStatuses at the given position,
 * then saves, unsigns the log header and reloads. Editing goes ahead only when online or when the
 * log date is later than the cache limit date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.DataLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class LogEditBViewModel : LogsNavigationBaseViewModel, ViewModels.Analytics.IAnalytical
    {
        #region Fields

        /// <summary>
        /// Supplies the day's events through GetEvents, stores them through SaveEvents and gives
        /// the latest event through GetLastDriverLogEvent after a save.
        /// </summary>
        private readonly IDriverLogEvents _driverLogEvents;
        private readonly ICommand _saveCommand;
        private readonly ICommand _setDrCommand;
        private readonly ICommand _setOffCommand;
        private readonly ICommand _setOnCommand;
        private readonly ICommand _setSbCommand;
        private readonly ICommand _getCurrentLocation;
        private readonly ICurrentLocation _currentLocation;
        private readonly ILocationService _locationService;
        private readonly IGeocoder _geocoder;
        private int _selectedDriverStatusStatus;
        /// <summary>
        /// -1 means no row is checked; OnLogDateChanged sets it back to -1 each time the date
        /// changes.
        /// </summary>
        private int _checkedStatusPosition = -1;
        private bool _editLayoutVisible;
        private string _selectedDriverStatusCity = string.Empty;
        private TimeSpan _selectedDriverStatusStartTime;
        private TimeSpan _selectedDriverStatusEndTime;
        /// <summary>
        /// Built from the same fetched array as Statuses and StatusesList, but as its own list
        /// object. Adding or removing items in one list does not change the others.
        /// </summary>
        private List<DriverStatuses> _dutyStatuses;
        private string _selectedDriverStatusNote = string.Empty;
        private string _selectedDriverStatusState = string.Empty;
        private List<DriverStatuses> _statuses;
        private DriverStatuses _selectedDriverStatus;
        private ObservableCollection<DriverStatuses> _statusesList;
        private readonly ILogHeaderDataLayer _logHeaderService;
        private readonly ILogAuditErrorService _logAuditErrorService;
        private readonly INotificationManager _notificationManager;
        #endregion

        #region Constructor

        public LogEditBViewModel(ITimeZoneService timeZoneService, ILoggedUser loggedUser,
            IToolService toolService, IDriverLogEvents driverLogEvents, ILogHeaderDataLayer logHeaderService,
            ILogAuditErrorService logAuditErrorService, IGeocoder geocoder,
            ICurrentLocation currentLocation, ILocationService locationService, INotificationManager notificationManager)
            : base(timeZoneService, loggedUser, toolService, logAuditErrorService)
        {
            _driverLogEvents = driverLogEvents;
            _logHeaderService = logHeaderService;
            _logAuditErrorService = logAuditErrorService;
            _geocoder = geocoder;
            _currentLocation = currentLocation;
            _locationService = locationService;
            _notificationManager = notificationManager;

            // The int parameter is an index into DutyStatuses, not into StatusesList.
            _saveCommand = new MvxCommand<int>(DoSaveCommand);
            _setOnCommand = new MvxCommand(DoSetOnCommand);
            _setSbCommand = new MvxCommand(DoSetSbCommand);
            _setDrCommand = new MvxCommand(DoSetDrCommand);
            _setOffCommand = new MvxCommand(DoSetOffCommand);
            _getCurrentLocation = new MvxCommand(DoGetCurrentLocation);
        }

        #endregion

        #region Commands

        public ICommand SaveCommand {get { return _saveCommand; }}

        public ICommand OnCommand { get { return _setOnCommand; } }

        public ICommand SbCommand { get { return _setSbCommand; } }

        public ICommand DrCommand { get { return _setDrCommand; } }

        public ICommand OffCommand { get { return _setOffCommand; } }

        #endregion

        /// <summary>
        /// Event name this view model reports through IAnalytical.
        /// </summary>
        public string AnalyticEvent { get { return "Daily HOS Log landscape"; } }

        #region Properties
        /// <summary>
        /// Updates StatusesList on the UI (called than _statusesList updated)
        /// </summary>
        public event EventHandler StatusesListUpdated;

        public int CheckedStatusPosition
        {
            get { return _checkedStatusPosition; }
            set
            {
                _checkedStatusPosition = value;
                RaisePropertyChanged(() => CheckedStatusPosition);
            }
        }

        public DriverStatuses SelectedDriverStatus
        {
            get { return _selectedDriverStatus; }
            set
            {
                _selectedDriverStatus = value;
                // The value is dereferenced at once, so it must not be null. Only status, state,
                // city and note are copied; the start and end times are left unchanged.
                SelectedDriverStatusStatus = _selectedDriverStatus.DriverStatus;
                SelectedDriverStatusState = _selectedDriverStatus.State;
                SelectedDriverStatusCity = _selectedDriverStatus.City;
                SelectedDriverStatusNote = _selectedDriverStatus.Note;

                RaisePropertyChanged(() => SelectedDriverStatus);
            }
        }

        public int SelectedDriverStatusStatus
        {
            get { return _selectedDriverStatusStatus; }
            set
            {
                _selectedDriverStatusStatus = value;
                RaisePropertyChanged(() => SelectedDriverStatusStatus);
            }
        }

        public string SelectedDriverStatusState
        {
            get { return _selectedDriverStatusState; }
            // Private setter: only selection, geocoding and the save reset change this value.
            private set
            {
                _selectedDriverStatusState = value;
                RaisePropertyChanged(() => SelectedDriverStatusState);
            }
        }

        public string SelectedDriverStatusCity
        {
            get { return _selectedDriverStatusCity; }
            private set
            {
                _selectedDriverStatusCity = value;
                RaisePropertyChanged(() => SelectedDriverStatusCity);
            }
        }

        public string SelectedDriverStatusNote
        {
            get { return _selectedDriverStatusNote; }
            private set
            {
                _selectedDriverStatusNote = value;
                RaisePropertyChanged(() => SelectedDriverStatusNote);
            }
        }

        public ICommand GetCurrentLocation { get { return _getCurrentLocation; } }

        public TimeSpan SelectedDriverStatusStartTime
        {
            get { return _selectedDriverStatusStartTime; }
            set
            {
                _selectedDriverStatusStartTime = value;
                RaisePropertyChanged(() => SelectedDriverStatusStartTime);
            }
        }

        public TimeSpan SelectedDriverStatusEndTime
        {
            get { return _selectedDriverStatusEndTime; }
            set
            {
                _selectedDriverStatusEndTime = value;
                RaisePropertyChanged(() => SelectedDriverStatusEndTime);
            }
        }

        /// <summary>
        /// Uses while statuses are adding, removing, choosing
        /// </summary>

        public ObservableCollection<DriverStatuses> StatusesList
        {
            get { return _statusesList; }
            set
            {
                _statusesList = value;
                RaisePropertyChanged(() => StatusesList);
                // The handler is copied to a local first, so an unsubscribe between the null check
                // and the call cannot leave a null delegate. It fires on every assignment,
                // including the empty lists set when a fetch returns nothing.
                var handler = StatusesListUpdated;
                if (handler != null) handler(this, new EventArgs());
            }
        }

        public List<DriverStatuses> Statuses
        {
            get { return _statuses; }
            set
            {
                _statuses = value;
                RaisePropertyChanged(() => Statuses);
            }
        }
        /// <summary>
        /// Is mutable. Uses for Save command. 
        /// </summary>
        public List<DriverStatuses> DutyStatuses
        {
            get { return _dutyStatuses; }
            set
            {
                _dutyStatuses = value;
                RaisePropertyChanged(() => DutyStatuses);

            }
        }

        public bool EditLayoutVisible
        {
            get { return _editLayoutVisible; }
            set
            {
                _editLayoutVisible = value;
                RaisePropertyChanged(() => EditLayoutVisible);
                // ViewLayoutVisible is derived from this field, so its change must be raised here
                // too.
                RaisePropertyChanged(() => ViewLayoutVisible);
                // While editing, the previous and next day buttons are hidden. Leaving edit mode
                // hands their state back to ResetButtonsStateCommand instead of restoring it here.
                if (_editLayoutVisible)
                {
                    NextVisible = false;
                    PrevVisible = false;
                    return;
                }
                ResetButtonsStateCommand.Execute(this);
            }
        }

        [UsedImplicitly]
        public bool ViewLayoutVisible
        {
            get { return !_editLayoutVisible; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base Init applies the log date, and then the screen starts in view mode. Errors are
        /// logged and rethrown, so a failed Init still reaches the caller.
        /// </summary>
        public override void Init(string logDate = "")
        {
            try
            {
                base.Init(logDate);
                EditLayoutVisible = false;
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }
        #region Overrided methods
        /// <summary>
        /// Events are fetched only if the connection check passes, and that check shows the warning
        /// itself. The checked position is reset either way. Exceptions are logged and swallowed,
        /// so a failed fetch leaves the previous lists in place.
        /// </summary>
        protected override void OnLogDateChanged()
        {
            try
            {
                if (IsInternetConnectionAvailable())
                {
                    DoGetStatuses();
                }

                CheckedStatusPosition = -1;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The check passes when online, or offline when LogDate is strictly after the cache limit
        /// date. For example, with a limit of the 10th, an offline request for the 11th passes, but
        /// one for the 10th shows the warning and returns false.
        /// </summary>
        protected override async Task<bool> IsInternetConnectionAvailableAsync()
        {
            try
            {
                if (await base.IsInternetConnectionAvailableAsync())
                {
                    return true;
                }

                var cacheLimitDate = TimeZoneService.GetCacheLimitDate();

                if (LogDate > cacheLimitDate)
                {
                    return true;
                }

                DisplayWarningMessage();
                return false;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Synchronous twin of IsInternetConnectionAvailableAsync with the same rule, and it too
        /// shows the warning on failure.
        /// </summary>
        protected override bool IsInternetConnectionAvailable()
        {
            try
            {
                if (base.IsInternetConnectionAvailable())
                {
                    return true;
                }

                var cacheLimitDate = TimeZoneService.GetCacheLimitDate();

                if (LogDate > cacheLimitDate)
                {
                    return true;
                }

                DisplayWarningMessage();
                return false;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        #endregion

        #region Set new status

        /// <summary>
        /// Each of these four commands only sets the status code bound to the edit form.
        /// </summary>
        private void DoSetOnCommand()
        {
            SelectedDriverStatusStatus = (int)DriverStatus.On;
        }

        private void DoSetSbCommand()
        {
            SelectedDriverStatusStatus = (int)DriverStatus.SB;
        }

        private void DoSetDrCommand()
        {
            SelectedDriverStatusStatus = (int)DriverStatus.D;
        }

        private void DoSetOffCommand()
        {
            SelectedDriverStatusStatus = (int)DriverStatus.Off;
        }

        #endregion
        #region Get status horores

        private void DoGetStatuses()
        {
            // Events are looked up by LogDateField.
            var driverStatuses = _driverLogEvents.GetEvents(LogDateField).ToArray();
            if (driverStatuses == null || driverStatuses.Length == 0)
            {
                // When there is no data, all three lists are replaced with empty ones, so the
                // screen does not keep showing the previous day's events.
                DialogServiceExtensions.ShowAlertWithOkBtn("Can't get data for this day. Try later.", "Error");
                Statuses = new List<DriverStatuses>();
                DutyStatuses = new List<DriverStatuses>();
                StatusesList = new ObservableCollection<DriverStatuses>();
                return;
            }
            Statuses = new List<DriverStatuses>(driverStatuses);
            DutyStatuses = new List<DriverStatuses>(driverStatuses);
            StatusesList = new ObservableCollection<DriverStatuses>(driverStatuses);
        }

        #endregion
        #region Get current location

        /// <summary>
        /// The location request runs on a background task. Removing the handler before adding it
        /// means repeated taps leave a single subscription. A failure is logged and shown to the
        /// user as a toast.
        /// </summary>
        private void DoGetCurrentLocation()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _locationService.LocationUpdated -= RetrieveGeocode;
                    _locationService.LocationUpdated += RetrieveGeocode;
                    _locationService.GetBestLocationImmediate();
                }
                catch (Exception ex)
                {
                    ex.Log();
                    DialogServiceExtensions.ToastAsync("Unable to determine current location.");
                }
            });
        }

        /// <summary>
        /// One-shot handler: it detaches itself before doing anything, so later location updates do
        /// not overwrite the fields. It returns quietly if the location is undefined or the
        /// geocoder finds no address, and otherwise uses the first address.
        /// </summary>
        private void RetrieveGeocode(object sender, EventArgs e)
        {
            _locationService.LocationUpdated -= RetrieveGeocode;

            var currentLocation = _currentLocation.Location;
            if (!currentLocation.IsDefined()) return;

            var addresses = _geocoder.GetFromLocation(currentLocation.Lat, currentLocation.Lng);
            if (!addresses.Any()) return;

            var firstAddress = addresses.First();
            SelectedDriverStatusCity = firstAddress.City;
            SelectedDriverStatusState = firstAddress.State;
        }

        #endregion
        #region Save
        /// <summary>
        /// You can only edit the current day or a day that was uploaded to the Eld Service
        /// If the eld wasnt able to get hours, notify the driver that the eld cant be edited and the eld may override the edit when it becomes available.
        /// </summary>
        private async void DoSaveCommand(int position)
        {
            try
            {
                var cacheLimitDate = TimeZoneService.GetCacheLimitDate();
                // Applies the same rule as IsInternetConnectionAvailable, but calls the base
                // check, so that override's warning is not shown. This method shows the warning
                // itself in the else branch.
                if (await base.IsInternetConnectionAvailableAsync() || LogDateField > cacheLimitDate)
                {
                    // A position at or beyond the count skips the write and the save, but the
                    // analytics event and the field reset below still run.
                    if (position < DutyStatuses.Count)
                    {
                        var dutyStatus = DutyStatuses[position];

                        // Null or empty values are stored as they are; anything else is trimmed.
                        // For example, " Reno " becomes "Reno".
                        dutyStatus.City = !string.IsNullOrEmpty(_selectedDriverStatusCity)
                            ? _selectedDriverStatusCity.Trim()
                            : _selectedDriverStatusCity;
                        dutyStatus.State = !string.IsNullOrEmpty(_selectedDriverStatusState)
                            ? _selectedDriverStatusState.Trim()
                            : _selectedDriverStatusState;
                        dutyStatus.Note = !string.IsNullOrEmpty(_selectedDriverStatusNote)
                            ? _selectedDriverStatusNote.Trim()
                            : _selectedDriverStatusNote;

                        await SaveStatus();
                    }

                    // Clearing the fields here keeps the next edit from starting with this edit's
                    // text.
                    MixPanelExtensions.TrackEvent("Status edited", null);
                    SelectedDriverStatusCity = string.Empty;
                    SelectedDriverStatusNote = string.Empty;
                    SelectedDriverStatusState = string.Empty;
                }
                else
                {
                    DisplayWarningMessage();
                }
                // Runs on both branches and returns to view mode, which also hands the navigation
                // buttons back to ResetButtonsStateCommand.
                EditLayoutVisible = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Dates are converted from home time to UTC in place before saving. On failure they are
        /// converted back, so DutyStatuses stays in home time for another try. On success
        /// DoGetStatuses replaces all three lists with fresh data.
        /// </summary>
        private async Task SaveStatus()
        {
            try
            {
                foreach (var driverStatus in DutyStatuses)
                {
                    driverStatus.Date = driverStatus.Date.FromHomeToUtc();
                }
                await _driverLogEvents.SaveEvents(LogDateField, DutyStatuses);
                // After the events are saved, the edited day's log header is marked unsigned for
                // the logged user.
                _logHeaderService.UnsignLogHeader(LogDateField, LoggedUser.User);
                DoGetStatuses();
            }
            catch (DriverLogsNotSaved)
            {
                // A DriverLogsNotSaved failure is not logged, while any other exception is. Both
                // revert the dates and show the same alert.
                DutyStatuses.ForEach(driverStatus => driverStatus.Date = driverStatus.Date.FromUtcToHome());
                DialogServiceExtensions.ShowAlertWithOkBtn("Can't save changes in log events right now. Try later.",
                    "Error");
                return;
            }
            catch (Exception ex)
            {
                ex.Log();
                DutyStatuses.ForEach(driverStatus => driverStatus.Date = driverStatus.Date.FromUtcToHome());
                DialogServiceExtensions.ShowAlertWithOkBtn("Can't save changes in log events right now. Try later.",
                   "Error");
                return;
            }
            // The returns in the catch blocks mean this follow-up task runs only after a
            // successful save. It is started without being awaited, so its errors are only logged
            // with context.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    var now = TimeZoneService.GetLoggedUserNow();
                    var lastDriverLogEvent = _driverLogEvents.GetLastDriverLogEvent();
                    // The logged user's current status is updated only when the edited day is
                    // today in the user's time zone. Notifications are rescheduled and the log
                    // audit runs for any date.
                    if (now.Date == LogDateField.Date)
                    {
                        LoggedUser.DriverStatus = (DriverStatus)lastDriverLogEvent.Status;
                    }
                    _notificationManager.ScheduleNotifications((DriverStatus)lastDriverLogEvent.Status);

                    await _logAuditErrorService.CheckForErrorsAsync();
                }
                catch (Exception ex)
                {
                    ex.LogWithContext("An error occurred while saving log events");
                }
            })
  ;

        }
        #endregion

        #region Close

        /// <summary>
        /// While the edit layout is open, close only returns to view mode. A second close leaves
        /// the screen through the base command.
        /// </summary>
        protected override void DoCloseCommand()
        {
            try
            {
                if (!EditLayoutVisible)
                {
                    base.DoCloseCommand();
                    return;
                }
                EditLayoutVisible = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
      
        #endregion
    }
}
