/*
 * Drives the email sign-up screen. The bound SignUpCommand passes DoRegistration to the base
 * class's DoValidatableAction, and this class supplies the TrimStrings and Validate overrides for
 * it. DoRegistration runs Register and then SyncData, each behind a preloader. Both steps report
 * back only through the shared _hasErrors flag, never by return value or by letting an exception
 * escape. Register clears any earlier user's data, creates the account, logs in, stores the
 * credentials and user and fills LoggedUser, and SyncData then pulls the remaining data. A failure
 * in either step leaves _hasErrors true, so DoRegistration stops before navigating and wipes local
 * data.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Strings;
using TELLALIX.Mobile.Core.ViewModels.Analytics;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class RegistrationViewModel : AuthenticationViewModel, IAnalytical
    {
        /// <summary>
        /// Validate searches for this single space with ordinal comparison to reject any password
        /// that contains a space.
        /// </summary>
        private const string WhiteSpace = " ";

        readonly System.Windows.Input.ICommand _signUpCommand;
        /// <summary>
        /// Register and SyncData write this flag and DoRegistration reads it after each await.
        /// Register resets it to false only after a full success, while SyncData only ever sets it
        /// to true.
        /// </summary>
        private bool _hasErrors;

        public RegistrationViewModel(ITimeZoneDialogService timeZoneDialogService, IUserDataAccess userAccess, IAuthorize authorize, ISecurity security, ILoggedUser loggedUser, IAutoLogin autoLogin, ISyncService syncService, ICurrentLocation currentLocation, ICurrentTrip currentTrip, IUserDataAccess userDataAccess, IAppConfigurationService configuration)
            : base(timeZoneDialogService, userAccess, authorize, security, loggedUser, autoLogin, syncService, currentLocation, currentTrip, userDataAccess, configuration)
        {
            _signUpCommand = new MvxCommand(DoRegistrationCommand);
        }

        public string AnalyticEvent
        {
            get { return "Sign Up screen"; }
        }

        [UsedImplicitly]
        public System.Windows.Input.ICommand SignUpCommand
        {
            get { return _signUpCommand; }
        }

        protected override void TrimStrings()
        {
            // Trims both fields in place, so the values that are validated and sent to the server
            // carry no leading or trailing whitespace.
            Login = Login.Trim();
            Password = Password.Trim();
        }

        protected override void Validate()
        {
            // Connectivity is checked first; when offline, only the summary error is set and the
            // field checks are skipped.
            var isConnected = IsInternetConnectionAvailable();

            if (!isConnected)
            {
                UpdateError(true, "ValidationSummary", "Can't sign up right now, check your internet connection.");
                return;
            }

            Regex regex = RegExpression.Email;
            Match match = regex.Match(Login);

            UpdateError(!match.Success, "Email",   "Please enter a valid Email address");
            // Passwords must be 6 to 32 characters with no spaces; for example, a 5-character
            // password makes the too-short condition true, and "my pass1" trips the spaces rule.
            UpdateError(Password.Length < 6,       "Password", Validation.PasswordToShort);
            UpdateError(Password.Length > 32,      "Password", Validation.PasswordToLong);
            UpdateError(Password.IndexOf(WhiteSpace, StringComparison.Ordinal) != -1, "Password", "Password can not contain spaces");
            UpdateError(string.IsNullOrEmpty(Password), "Password", "Password is required");
        }

        [UsedImplicitly]
        public void DoRegistrationCommand()
        {
            DoValidatableAction(DoRegistration);
        }

        private async void DoRegistration()
        {
            try
            {
                // Register catches its own exceptions and signals failure only through _hasErrors,
                // so the flag is checked right after the await.
                await DialogServiceExtensions.ShowPreloaderAsync(Register);

                if (_hasErrors)
                    return;

                // Sync runs only once the account exists and the user is stored locally; a failed
                // sync sets _hasErrors and keeps the user off the main screen.
                await DialogServiceExtensions.ShowPreloaderAsync("Setting up CDL Warrior...", SyncData);

                if (_hasErrors)
                    return;

                // The anonymous object's justRegisteredUser flag is the navigation parameter
                // passed to MainViewModel.
                DoShowViewModel<MainViewModel>(new { justRegisteredUser = true });
            }
            catch (Exception ex)
            {
                // Catches exceptions that escape the preloader calls and shows them as a summary
                // error that includes the exception message.
                var message = string.Format("Sorry, some error occurred during registration, try later\n{0}", ex.Message);
                UpdateError("ValidationSummary", message);
            }
            finally
            {
                // The finally block also runs on the early returns above, so a failed step removes
                // whatever Register or SyncData had already stored locally.
                if (_hasErrors)
                    SyncService.DeleteAllData();
            }
        }

        private void Register()
        {
            try
            {
                // Clears the logged-in user and current trip before any server call, so no earlier
                // session survives a failure below.
                LoggedUser.User = null;
                CurrentTrip.Reset();

                UpdateError("ValidationSummary", string.Empty);

                var userList = UserDataAccess.SelectAll();
                // An existing local user row means data from an earlier account, and that data is
                // deleted before the new account is stored.
                if (userList.Any())
                {
                    // Clean db if previously logged in different user
                    SyncService.DeleteAllData();
                }

                var timeZone = TimeZoneLookup.GetTimeZoneFromOlson(TimeZoneInfo.Local.DisplayName);
                // When the local zone's display name has no Olson match, the account falls back to
                // US/Eastern.
                var timeZoneName = timeZone ?? "US/Eastern";

                var userRegistrationData = new UserRegistrationData
                {
                    FirstName = "New",
                    LastName = "User",
                    Email = Login,
                    Login = Login,
                    Password = Password,
                    UserDisplayId = string.Empty,
                    TimeZoneName = timeZoneName,
                };
                Location currentLocation = CurrentLocation.Location;

                int currentAppVersion;
  
                try{
                    currentAppVersion = Configuration.GetAppVersion();
                    // A login with the same credentials follows the registration at once, and its
                    // result carries the user and driver status stored below.
                    Authorize.Registration(userRegistrationData, currentAppVersion, currentLocation);

                    var driverLoggedData = Authorize.LogIn(Login, Password, currentAppVersion, currentLocation);
                    AutoLogin.SetCredentials(Login, Password);

                    var user = driverLoggedData.User;
                    // Upsert by id: an existing local row for the user is updated, otherwise a new
                    // row is inserted.
                    if (UserDataAccess.Select(user.Id) == null)
                        UserDataAccess.Insert(user, true);
                    else
                        UserDataAccess.Update(user, true);

                    LoggedUser.User = user;
                    LoggedUser.IsFacebookUser = false;
                    LoggedUser.DriverStatus = driverLoggedData.DriverStatus;

                    MixPanelExtensions.IdentifyCurrentUser(true);
                    MixPanelExtensions.TrackEvent("User signed");

                    _hasErrors = false;
                } catch (ErrorOnRegistrationException ex) {
                    var message = string.Format("Sorry, some error occurred during registration, try later\n{0}", ex.Message);
                    UpdateError("ValidationSummary", message);
                    _hasErrors = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();

                UpdateError("ValidationSummary", "Can't sign up right now, check your internet connection.");
                _hasErrors = true;
            }
        }

        private void SyncData()
        {
            try
            {
                // A false result from SyncAll is turned into an exception, so it goes through the
                // same error message path as a thrown failure.
                if (!SyncService.SyncAll())
                {
                    throw new Exception("Sync failed during registration");
                }
            }
            catch (Exception ex)
            {
                var message = string.Format("Sorry, some error occurred during registration, try later\n{0}", ex.Message);
                UpdateError("ValidationSummary", message);
                _hasErrors = true;
            }
        }
    }
}
