/*
 * Backs the vehicle inspection report screen for one log date of the logged-in user. Init sets
 * LogDate and loads any stored report through the DVIR data layer. When the stored city is empty,
 * it fills city and state by reverse geocoding the current location. Bound properties raise change
 * notifications, and the defect setters also refresh the derived defect flags. Save builds a
 * VehicleInspection from the current property values and hands it to the data layer. It then
 * records an analytics event and navigates to LogViewModel for the same date. Cancel performs that
 * navigation directly, without saving.
 */
using System;
using System.Linq;
using System.Windows.Input;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;


namespace TELLALIX.Mobile.Core.ViewModels
{
    using System.Diagnostics.CodeAnalysis;
    using JetBrains.Annotations;

    using TELLALIX.Mobile.Core.Entities.DB;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.BusinessLayer;
    using TELLALIX.Mobile.Core.DataLayer;
    using TELLALIX.Mobile.Core.ViewModels.Analytics;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Plugins.File;

    public class DvirViewModel : BaseViewModel, IAnalytical
    {
        private readonly IDvirDataLayer _dvirDataLayer;
        private readonly ITimeZoneService _timeZoneService;
        private readonly ICommand _cancelCommand;
        private readonly ICommand _saveCommand;
        private readonly ILoggedUser _loggedUser;
        private readonly IGeocoder _geocoder;
        /// <summary>
        /// Text fields start as empty strings, so the defect flags read false and bindings see
        /// non-null text before a report is loaded. City and State start null.
        /// </summary>
        private string _remarks = string.Empty;
        private string _trailerDefects = string.Empty;
        private string _trailerNumber = string.Empty;
        private string _vehicleDefects = string.Empty;
        private DateTime _logDate;
        private string _vehicleNumber = string.Empty;
        private int _id;
        private DateTime _time;
        private string _city;
        private string _state;
        private readonly ICurrentLocation _currentLocation;

        public DvirViewModel(ITimeZoneService timeZoneService, ILoggedUser loggedUser, IDvirDataLayer dvirDataLayer,
            IGeocoder geocoder, ICurrentLocation currentLocation)
        {
            _timeZoneService = timeZoneService;
            _loggedUser = loggedUser;
            _dvirDataLayer = dvirDataLayer;
            _geocoder = geocoder;
            _currentLocation = currentLocation;
            // Neither command has a CanExecute predicate, so the view can always invoke them.
            _saveCommand = new MvxCommand(DoSaveDvirCommand);
            _cancelCommand = new MvxCommand(DoGoToLogCommand);
            // Gives LogDate, LogDateString and Title a value before Init runs. Init then replaces
            // it.
            _logDate = _timeZoneService.GetLoggedUserNow();
        }

        #region IAnalytical Support

        public string AnalyticEvent => "DVIR Screen";

        #endregion

        public DateTime LogDate
        {
            get { return _logDate; }
            set
            {
                _logDate = value;
                RaisePropertyChanged(() => LogDate);
                // LogDateString is computed from _logDate, so its change is raised here too.
                RaisePropertyChanged(() => LogDateString);
            }
        }

        public DateTime Time
        {
            get { return _time; }
            set
            {
                _time = value;
                RaisePropertyChanged(() => Time);
            }
        }

        public string LogDateString
        {
            get
            {
                // The pattern gives abbreviated weekday, abbreviated month and two-digit day,
                // formatted with Config.CultureInfo.
                return _logDate.ToString("ddd MMM dd", Config.CultureInfo);
            }
        }

        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string Title
        {
            get
            {
                // No culture is passed here, so the month name follows the current thread culture,
                // unlike LogDateString.
                return string.Format("Vehicle Inspection Report For: {0}", _logDate.ToString("MMM dd"));
            }
        }

        public bool TrailerHasDefects
        {
            get
            {
                // A null or empty defect string counts as no defects.
                return !string.IsNullOrEmpty(_trailerDefects);
            }
        }

        public bool VehicleHasDefects
        {
            get
            {
                return !string.IsNullOrEmpty(_vehicleDefects);
            }
        }

        public bool NoDefects
        {
            get
            {
                // True only when both defect strings are null or empty.
                return string.IsNullOrEmpty(_vehicleDefects) && string.IsNullOrEmpty(_trailerDefects);
            }
        }

        public string TrailerNumber
        {
            get { return _trailerNumber; }
            set
            {
                _trailerNumber = value;
                RaisePropertyChanged(() => TrailerNumber);
            }
        }

        public string VehicleNumber
        {
            get { return _vehicleNumber; }
            set
            {
                _vehicleNumber = value;
                RaisePropertyChanged(() => VehicleNumber);
            }
        }

        public string TrailerDefects
        {
            get { return _trailerDefects; }
            set
            {
                _trailerDefects = value;
                RaisePropertyChanged(() => TrailerDefects);
                // TrailerHasDefects and NoDefects are derived from _trailerDefects, so bindings on
                // them must be told as well.
                RaisePropertyChanged(() => TrailerHasDefects);
                RaisePropertyChanged(() => NoDefects);
            }
        }

        public string VehicleDefects
        {
            get { return _vehicleDefects; }
            set
            {
                _vehicleDefects = value;
                RaisePropertyChanged(() => VehicleDefects);
                // The same as the trailer setter: both derived flags depend on _vehicleDefects.
                RaisePropertyChanged(() => VehicleHasDefects);
                RaisePropertyChanged(() => NoDefects);
            }
        }

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                _remarks = value;
                RaisePropertyChanged(() => Remarks);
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

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// An omitted or empty logDate falls back to the user's current time zone date. Otherwise
        /// the string is parsed with Config.CultureInfo. Text that cannot be parsed throws from
        /// Convert.ToDateTime before any loading happens.
        /// </summary>
        public void Init(string logDate = "")
        {
            LogDate = String.IsNullOrEmpty(logDate) ? _timeZoneService.GetLoggedUserNow() : Convert.ToDateTime(logDate, Config.CultureInfo);
            // Loading must follow the LogDate assignment, because DoGetDvir reads the report keyed
            // on LogDate.
            DoGetDvir();
        }

        /// <summary>
        /// async void, so the try/catch is the only place failures surface. They are logged, and
        /// the user stays on the screen.
        /// </summary>
        private async void DoSaveDvirCommand()
        {
            try
            {
                var dvir = new VehicleInspection
                {
                    Date = LogDate,
                    Id = Id,
                    DriverId = _loggedUser.User.Id,
                    VehicleNumber = VehicleNumber,
                    TrailerNumber = TrailerNumber,
                    VehicleDefects = VehicleDefects,
                    TrailerDefects = TrailerDefects,
                    Remarks = Remarks,
                    City = City, 
                    State = State
                };

                // Navigation waits for the save to finish. If Save throws, the catch logs it and
                // neither the analytics event nor navigation happens.
                await DialogServiceExtensions.ShowPreloaderAsync(() => _dvirDataLayer.Save(dvir, _loggedUser.User));
                MixPanelExtensions.TrackEvent("Save DVIR", null);
                DoGoToLogCommand();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private void DoGoToLogCommand()
        {
            try
            {
                // The date is passed as an "MM/dd/yyyy" string in Config.CultureInfo, so the log
                // screen opens on the same day as this report.
                var navigationParameters = new DateNavigation(LogDate.ToString("MM/dd/yyyy", Config.CultureInfo));
                this.DoShowViewModel<LogViewModel>(navigationParameters);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Copies the stored report into the bound properties, then tries to supply a location when
        /// none was stored.
        /// </summary>
        private void DoGetDvir()
        {
            try
            {
                // Each property setter raises its own notification, so the defect flags update as
                // the fields are assigned.
                var dvir = _dvirDataLayer.Read(LogDate, _loggedUser.User);
                Id = dvir.Id;
                VehicleNumber = dvir.VehicleNumber;
                TrailerNumber = dvir.TrailerNumber;
                VehicleDefects = dvir.VehicleDefects;
                TrailerDefects = dvir.TrailerDefects;
                Remarks = dvir.Remarks;
                City = dvir.City;
                State = dvir.State;

                var location = _currentLocation.Location;
                // Geocoding is skipped when a city was already stored or the current location is
                // not defined. A saved city is therefore never overwritten.
                if (!string.IsNullOrEmpty(City) || !location.IsDefined())
                {
                    return;
                }

                // The lookup is synchronous. Only the first returned address is used.
                var addresses = _geocoder.GetFromLocation(location.Lat, location.Lng);
                var firstAddress = addresses.FirstOrDefault();

                // With no address, City and State keep the values loaded from the report.
                if (firstAddress == null)
                {
                    return;
                }

                City = firstAddress.City;
                State = firstAddress.State;
            }
            catch (Exception e)
            {
                e.Log();

                // On any failure only the text fields are reset. Id, City and State keep whatever
                // was assigned before the exception.
                VehicleNumber = string.Empty;
                TrailerNumber = string.Empty;
                VehicleDefects = string.Empty;
                TrailerDefects = string.Empty;
                Remarks = string.Empty;
            }
        }
    }
}
