/*
 * Abstract base for log screens that display a daily log header. ShowHeader copies a
 * DailyLogHeader into bindable properties. The copy uses the header for LogDateField, resolves the
 * driver name through UserDataAccess, and takes the duty cycle text from the logged-in user.
 * Odometer and team-miles values are held as strings, with long-typed wrappers that convert in
 * both directions. CanHandleLogForCurrentDate and its async twin gate work on a date. Dates after
 * the time zone service's cache limit are allowed at once; earlier dates need an internet
 * connection, and otherwise a warning is shown and false is returned.
 */
using System;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ViewModels
{
    using System.Diagnostics.CodeAnalysis;

    using JetBrains.Annotations;

    using TELLALIX.Mobile.Core.Entities.DB;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.AccessLayer.DataBase;
    using DailyLogHeader = TELLALIX.Mobile.Core.Entities.DTO.DailyLogHeader;

    public abstract class LogHeaderBaseViewModel : LogsNavigationBaseViewModel
    {
        #region Fields

        protected readonly IDriverLogHeader DriverLogHeader;

        /// <summary>
        /// Holds the last header passed to ShowHeader so derived view models can use the full
        /// record.
        /// </summary>
        protected DailyLogHeader Header;

        protected readonly IUserDataAccess UserDataAccess;

        private bool _isSigned;

        private string _carrierHqAddress = string.Empty;

        private string _carrierName = string.Empty;

        private string _coDriver = string.Empty;

        private string _driver = string.Empty;

        private string _dutyCycles = string.Empty;

        private string _fleetDriverId = string.Empty;

        private int _headerId;

        private string _notes = string.Empty;

        private string _odometerEnd = string.Empty;

        private string _odometerStart = string.Empty;

        private string _shippingNumber = string.Empty;

        private string _teamMiles = string.Empty;

        private string _trailer = string.Empty;

        private string _vehicle = string.Empty;

        #endregion

        protected LogHeaderBaseViewModel(IDriverLogHeader driverLogHeader, ILoggedUser loggedUser,
            ITimeZoneService timeZoneService, IToolService toolService, IUserDataAccess userDataAccess,
            ILogAuditErrorService logAuditErrorService)
            : base(timeZoneService, loggedUser, toolService, logAuditErrorService)
        {
            DriverLogHeader = driverLogHeader;
            UserDataAccess = userDataAccess;
        }

        #region Public Properties

        [UsedImplicitly]
        public int HeaderId
        {
            get { return _headerId; }
            set
            {
                _headerId = value;
                RaisePropertyChanged(() => HeaderId);
            }
        }

        [UsedImplicitly]
        public bool IsSigned
        {
            get { return _isSigned; }
            set
            {
                _isSigned = value;
                RaisePropertyChanged(() => IsSigned);
                RaisePropertyChanged(() => IsSignedText);
            }
        }

        [UsedImplicitly]
        public string IsSignedText
        {
            // Derived from _isSigned. The IsSigned setter raises its change notification.
            get { return _isSigned ? "Yes" : "No"; }
        }

        [UsedImplicitly]
        public string Driver
        {
            get { return _driver; }
            set
            {
                _driver = value;
                RaisePropertyChanged(() => Driver);
            }
        }

        [UsedImplicitly]
        public virtual string CoDriver
        {
            get { return _coDriver; }
            set
            {
                _coDriver = value;
                RaisePropertyChanged(() => CoDriver);
            }
        }

        [UsedImplicitly]
        public string OdometerStart
        {
            get { return _odometerStart; }
            set
            {
                _odometerStart = value;
                RaisePropertyChanged(() => OdometerStart);
            }
        }

        [UsedImplicitly]
        public long OdometerStartLong
        {
            get
            {
                // An empty string reads as 0. Non-numeric text makes Convert.ToInt64 throw.
                if (!string.IsNullOrEmpty(_odometerStart))
                {
                    return Convert.ToInt64(_odometerStart);
                }
                return 0;
            }
            set { OdometerStart = value.ToString(); }
        }

        [UsedImplicitly]
        public string OdometerEnd
        {
            get { return _odometerEnd; }
            set
            {
                _odometerEnd = value;
                RaisePropertyChanged(() => OdometerEnd);
            }
        }

        [UsedImplicitly]
        public long? OdometerEndLong
        {
            // Unlike the start reading, an empty end reading reads as null, so "no end odometer"
            // stays distinct from 0.
            get
            {
                if (!string.IsNullOrEmpty(_odometerEnd))
                {
                    return Convert.ToInt64(_odometerEnd);
                }
                return null;
            }
            set
            {
                // For a null value, value.ToString() on a nullable long returns an empty string.
                // OdometerEnd therefore ends up empty, and the getter reads it back as null.
                if (value == null)
                    OdometerEnd = null;
                OdometerEnd = value.ToString();
            }
        }

        [UsedImplicitly]
        public string TeamMiles
        {
            get { return _teamMiles; }
            set
            {
                _teamMiles = value;
                RaisePropertyChanged(() => TeamMiles);
            }
        }

        [UsedImplicitly]
        public long? TeamMilesLong
        {
            // An empty string reads as 0 rather than null. A null assigned through the setter
            // becomes an empty string.
            get { return string.IsNullOrEmpty(_teamMiles) ? 0 : Convert.ToInt64(_teamMiles); }
            set { TeamMiles = value.ToString(); }
        }

        [UsedImplicitly]
        public string Vehicle
        {
            get { return _vehicle; }
            set
            {
                _vehicle = value;
                RaisePropertyChanged(() => Vehicle);
            }
        }

        [UsedImplicitly]
        public string Trailer
        {
            get { return _trailer; }
            set
            {
                _trailer = value;
                RaisePropertyChanged(() => Trailer);
            }
        }

        [UsedImplicitly]
        public string CarrierName
        {
            get { return _carrierName; }
            set
            {
                _carrierName = value;
                RaisePropertyChanged(() => CarrierName);
            }
        }

        [UsedImplicitly]
        public string CarrierHqAddress
        {
            get { return _carrierHqAddress; }
            set
            {
                _carrierHqAddress = value;
                RaisePropertyChanged(() => CarrierHqAddress);
            }
        }

        [UsedImplicitly]
        public string ShippingNumber
        {
            get { return _shippingNumber; }
            set
            {
                _shippingNumber = value;
                RaisePropertyChanged(() => ShippingNumber);
            }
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

        [UsedImplicitly]
        public string DutyCycles
        {
            get { return _dutyCycles; }
            set
            {
                _dutyCycles = value;
                RaisePropertyChanged(() => DutyCycles);
            }
        }

        [UsedImplicitly]
        public string FleetDriverId
        {
            get { return _fleetDriverId; }
            set
            {
                _fleetDriverId = value;
                RaisePropertyChanged(() => FleetDriverId);
            }
        }

        #endregion

        /// <summary>
        /// Failures from the header lookup or the user lookup are logged and leave the current
        /// properties unchanged.
        /// </summary>
        protected void ShowHeader()
        {
            try
            {
                var header = DriverLogHeader.GetLogHeader(LogDateField);
                ShowHeader(header);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        [SuppressMessage("ReSharper", "RedundantAssignment")]
        protected void ShowHeader(DailyLogHeader header)
        {
            Header = header;
            // The driver's display name is "FirstName LastName" from the user record matching
            // header.DriverId.
            var user = UserDataAccess.Select(header.DriverId);
            Driver = string.Format("{0} {1}", user.FirstName, user.LastName);
            CoDriver = header.CoDriver;
            HeaderId = header.Id;
            IsSigned = header.IsSigned;
            FleetDriverId = header.FleetDriverId;
            Vehicle = header.VehicleNumber;
            Trailer = header.TrailerNumber;
            CarrierName = header.CarrierName;
            CarrierHqAddress = header.CarrierHQAddress;
            Notes = header.Notes;
            // The value comes from the logged-in user, not the header. Only Us70H8D maps to "US
            // 70hr/8day"; any other rule id shows "US 60hr/7day".
            DutyCycles = LoggedUser.User.DutyCycleRuleId == (int)Entities.Enums.DutyCycleType.Us70H8D ? "US 70hr/8day" : "US 60hr/7day";
            HeaderId = header.Id;
            // The long-typed setters format the numbers into the string properties that the view
            // binds to.
            TeamMilesLong = header.TeamMiles;
            OdometerStartLong = header.OdemeterStart;
            // A stored end reading of 0 is treated like a missing one. For example, 0 becomes null
            // here, and OdometerEnd shows empty.
            OdometerEndLong = (header.OdometerEnd != null && header.OdometerEnd != 0) ? header.OdometerEnd : null;
            ShippingNumber = header.ShippingNumber;
        }

        /// <summary>
        /// Async form of CanHandleLogForCurrentDate, with the same order of checks, awaiting the
        /// connection test.
        /// </summary>
        protected async Task<bool> CanHandleLogForCurrentDateAsync()
        {
            var cacheLimit = TimeZoneService.GetCacheLimitDate();
            // Only dates strictly after the cache limit pass without a network check. A date equal
            // to the limit still needs a connection.
            if (LogDateField > cacheLimit)
            {
                return true;
            }

            if (await IsInternetConnectionAvailableAsync())
            {
                return true;
            }

            // Reached only when the date is at or before the cache limit and no connection is
            // available.
            DisplayWarningMessage();
            return false;
        }

        protected bool CanHandleLogForCurrentDate()
        {
            // Synchronous counterpart that uses IsInternetConnectionAvailable instead of awaiting.
            var cacheLimit = TimeZoneService.GetCacheLimitDate();
            if (LogDateField > cacheLimit)
            {
                return true;
            }

            if (IsInternetConnectionAvailable())
            {
                return true;
            }

            DisplayWarningMessage();
            return false;
        }
    }
}
