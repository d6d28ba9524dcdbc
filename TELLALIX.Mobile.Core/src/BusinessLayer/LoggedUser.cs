/*
 * Holds the current user and the driver's duty status. User is loaded lazily from the first stored
 * user record and kept until it is reassigned; IsGuest and DutyCycle are derived from it on each
 * read. ChangeStatus records a status change through the driver data layer and, only when that
 * succeeds, updates DriverStatus, whose setter raises DriverStatusChanged.
 */
using System;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer.Events;
using TELLALIX.Mobile.Core.DataLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Configuration;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class LoggedUser : ILoggedUser
    {
        #region Events

        public event EventHandler<DriverStatusChangedEventArgs> DriverStatusChanged;

        #endregion

        #region Properties

        private readonly IDriverDataLayer _driverDataLayer;
        private DriverStatus _driverStatus;
        private User _user;

        private readonly IUserDataAccess _userDataAccess;

        public LoggedUser(IDriverDataLayer driverDataLayer, IUserDataAccess userDataAccess)
        {
            _driverDataLayer = driverDataLayer;
            _userDataAccess = userDataAccess;
        }

        public User User
        { 
            // A null lookup result is not kept, so each read repeats the lookup until a user is
            // stored or assigned.
            get { return _user ?? (_user = LookUpCurrentUser()); }
            set { _user = value; }
        }

        private User LookUpCurrentUser ()
        {
            if (_userDataAccess == null)
                return null;
            // With no stored rows this returns null.
            return _userDataAccess.SelectAll().FirstOrDefault();
        }

        public bool IsFacebookUser { get; set; }

        public bool IsGuest
        {
            get
            {
                var login = User == null || User.Login == null ? "" : User.Login;
                var isGuest = login.StartsWith("guest");
                // A login counts as guest only if it starts with "guest" and parses as a Guid
                // after every "guest" is removed: "guest" followed by a Guid string gives true,
                // while "guest" alone or a null user gives false.
                return Guid.TryParse(login.Replace("guest", ""), out var result) && isGuest;
            }
        }

        public DutyCycle DutyCycle
        {
            get
            {
                // A rule id of 0 falls back to SixtyFreight; any other id is cast to DutyCycleType
                // unchanged.
                var dutyCycleType = (DutyCycleType)(User.DutyCycleRuleId == 0 ? (int)DutyCycleType.SixtyFreight : User.DutyCycleRuleId);
                var dutyCycle = DriverDutyConfig.DutyCycleFactory(dutyCycleType);
                return dutyCycle;
            }
            // ReSharper disable once ValueParameterNotUsed
            set
            {
               
            }
        }

        public DriverStatus DriverStatus
        {
            get { return _driverStatus; }
            set
            {
                _driverStatus = value;
                // The event fires on every assignment, including one that repeats the current
                // status.
                DriverStatusChanged?.Invoke(this, new DriverStatusChangedEventArgs(_driverStatus));
            }
        }

        #endregion Properties

        #region Methods

        public void ChangeStatus(DriverStatus driverStatus, Location location)
        {
            var changeDriverStatusData = new ChangeDriverStatusData { DriverStatus = driverStatus, Location = location };
            ChangeStatus(changeDriverStatusData);
        }

        public void ChangeStatus(ChangeDriverStatusData changeDriverStatusData)
        {
            var driverStatus = changeDriverStatusData.DriverStatus;
            var isStatusChanged = _driverDataLayer.ChangeStatus(driverStatus, changeDriverStatusData.Notes, changeDriverStatusData.City, changeDriverStatusData.State, changeDriverStatusData.Location, changeDriverStatusData.StatusTime);
            // When the insert fails, DriverStatus keeps its old value and no event fires.
            if (isStatusChanged)
                DriverStatus = driverStatus;
        }
        #endregion Methods
    }
}
