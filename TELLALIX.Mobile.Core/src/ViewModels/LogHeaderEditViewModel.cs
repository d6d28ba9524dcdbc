/*
 * Drives the screen for editing a driver's daily log header. Init stores whether the header is to
 * be saved as signed, passes the log date to the base class, and shows the header only if the base
 * check for the current date passes. Saving runs through the base DoValidatableAction wrapper,
 * with Validate supplying the odometer rule. SaveHeader then updates the user's name from the
 * Driver field, builds a header DTO from the form fields, keeps the original creation data when an
 * existing header is edited, stores it, and returns to the log screen for the same date. A changed
 * name is written locally at once and sent to the server on a background task.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using JetBrains.Annotations;
using DailyLogHeader = TELLALIX.Mobile.Core.Entities.DTO.DailyLogHeader;

namespace TELLALIX.Mobile.Core.ViewModels {
    public class LogHeaderEditViewModel : LogHeaderBaseViewModel, Analytics.IAnalytical {
        private readonly ILoggedUser _loggedUser;
        private readonly ICommand _cancelCommand;
        private readonly ICommand _saveHeaderCommand;
        private bool _signImmediately;

        #region ctors

        public LogHeaderEditViewModel(ITimeZoneService timeZoneService,
            ILoggedUser loggedUser,
            IDriverLogHeader driverLogHeader,
            IToolService toolService,
            IUserDataAccess userDataAccess,
            ILogAuditErrorService logAuditErrorService)
            : base(driverLogHeader, loggedUser, timeZoneService, toolService, userDataAccess, logAuditErrorService) {
            _loggedUser = loggedUser;
            _cancelCommand = new MvxCommand(DoCancelCommand);
            _saveHeaderCommand = new MvxCommand(DoSaveHeaderCommand);
        }

        #endregion

        public string AnalyticEvent => "Header edit screen";

        #region properties

        /// <summary>
        /// CoDriver is overridden so that the view re-reads TeamMilesEnabled whenever the co-driver
        /// changes, since that flag is computed from it.
        /// </summary>
        public override string CoDriver {
            get { return base.CoDriver; }
            set {
                base.CoDriver = value;
                RaisePropertyChanged(() => TeamMilesEnabled);
            }
        }

        [UsedImplicitly]
        public bool TeamMilesEnabled {
            // Reading this flag has a side effect: when there is no co-driver, TeamMiles is
            // cleared. Team miles typed earlier are therefore dropped once the co-driver is
            // emptied and the view reads the flag.
            get {
                var enabled = !String.IsNullOrEmpty(CoDriver);
                if (!enabled) {
                    TeamMiles = String.Empty;
                }
                return enabled;
            }
        }

        [UsedImplicitly]
        public ICommand CancelCommand => _cancelCommand;

        [UsedImplicitly]
        public ICommand SaveHeaderCommand => _saveHeaderCommand;

        #endregion

        [UsedImplicitly]
        public async void Init(bool signImmediately, string logDate = "") {
            _signImmediately = signImmediately;
            base.Init(logDate);
            if (await CanHandleLogForCurrentDateAsync()) {
                ShowHeader();
            }
        }

        protected override void Validate()
        {
            // The error is raised only when an end reading exists and is below the start. For
            // example, start 1200 and end 1100 is an error, while start 1200 with no end is not.
            UpdateError(OdometerEndLong.HasValue && OdometerStartLong > OdometerEndLong,
                "OdometerEnd", Utility.Strings.Validation.OdometerEnd);
        }

        #region commands

        private void DoSaveHeaderCommand() {
            DoValidatableAction(SaveHeader);
        }

        private void SaveHeader() {
            var loggedUser = _loggedUser.User;
            var userId = loggedUser.Id;
            UpdateUserName(loggedUser);
            var dailyLogHeader = new DailyLogHeader {
                Id = HeaderId,
                IsSigned = _signImmediately,
                Date = LogDateField,
                Created = DateTime.UtcNow,
                CreatedBy = userId,
                CoDriver = CoDriver,
                DriverId = userId,
                OdemeterStart = OdometerStartLong,
                OdometerEnd = OdometerEndLong,
                VehicleNumber = Vehicle,
                TrailerNumber = Trailer,
                CarrierName = CarrierName,
                CarrierHQAddress = CarrierHqAddress,
                ShippingNumber = ShippingNumber,
                Notes = Notes,
                FleetDriverId = FleetDriverId,
                TeamMiles = TeamMilesLong,
                Guid = Guid.NewGuid(),
                TimeZoneId = loggedUser.TimeZoneIdKey,
                DutyCyclesId = loggedUser.DutyCycleRuleId
            };
            // For an existing header (loaded and with a positive id), the original creator,
            // creation time and duty cycle are kept. A default creation time falls back to now,
            // and a zero duty cycle falls back to the user's current rule. A new Guid is still
            // generated on every save.
            if (Header != null && HeaderId > 0) {
                dailyLogHeader.CreatedBy = Header.CreatedBy;
                dailyLogHeader.Created = Header.Created == default(DateTime) ? DateTime.UtcNow : Header.Created;
                dailyLogHeader.DutyCyclesId = Header.DutyCyclesId == 0 ? loggedUser.DutyCycleRuleId : Header.DutyCyclesId;
            }
            DriverLogHeader.SaveLogHeader(dailyLogHeader);
            // Saving reuses the cancel navigation, so the user lands on the log view for the same
            // date.
            DoCancelCommand();
        }

        /// <summary>
        /// Driver is split on spaces. The first token becomes the first name, and everything after
        /// its first occurrence, trimmed, becomes the last name. For example, "Ann Mary Lee" gives
        /// FirstName "Ann" and LastName "Mary Lee". A single word replaces only the first name and
        /// leaves the last name as it was.
        /// </summary>
        private void UpdateUserName(User loggedUser) {
            var parts = Driver.Split(' ');
            var names = parts.Select(x => x.Trim()).ToArray();
            var firstName = loggedUser.FirstName;
            var lastName = loggedUser.LastName;
            if (names.Length > 1) {
                loggedUser.FirstName = names[0];
                var firstNameEnd = Driver.IndexOf(loggedUser.FirstName, StringComparison.Ordinal) + loggedUser.FirstName.Length;
                loggedUser.LastName = Driver.Substring(firstNameEnd).Trim();
            } else {
                loggedUser.FirstName = names[0];
            }
            // When neither name changed, nothing is written and no server call is made.
            if (firstName == loggedUser.FirstName && lastName == loggedUser.LastName) {
                return;
            }
            // The user is flagged as needing sync and stored locally before the server is
            // contacted. The logged-user session also receives the updated object.
            loggedUser.NeedSync = true;
            UserDataAccess.Update(loggedUser, true);
            _loggedUser.User = loggedUser;
            // This is fire-and-forget. On success the sync flags are cleared and the user is saved
            // again. A false result leaves NeedSync set, and exceptions are only logged.
            Task.Factory.StartNew(() => {
                try {
                    var authService = ContainerExtensions.Resolve<IAuthorize>();
                    var result = authService.ChangeProfile(loggedUser);
                    if (!result) {
                        return;
                    }
                    loggedUser.NeedSync = false;
                    loggedUser.SyncType = SyncType.None;
                    UserDataAccess.Update(loggedUser, false);
                } catch (Exception ex) {
                    ex.LogWithContext("Error while changing user profile");
                }
            });
        }

        private void DoCancelCommand() {
            try {
                // The date is passed as an MM/dd/yyyy string formatted with the configured
                // culture. A navigation failure is logged and not rethrown.
                this.DoShowViewModel<LogViewModel>(new {
                    logDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo)
                });
            } catch (Exception ex) {
                ex.Log();
            }
        }

        #endregion
    }
}
