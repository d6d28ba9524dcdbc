/*
 * Runs the login screen. A user can sign in with login and password, sign in through Facebook, or
 * get a new guest account, and then the user's data is synced before the main screen opens. Every
 * step reports its outcome through the shared _hasErrors flag, and each later step reads that flag
 * to decide whether to go on, so the steps must run in order. The order is authenticate, then make
 * sure a time zone is set, then sync logs while a preloader shows, then start a background sync of
 * trips, DVIRs, documents and images, then navigate to the main screen. _isLogging and
 * _loggingLock keep one web or Facebook login running at a time.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;
using SQLite.Net;

namespace TELLALIX.Mobile.Core.ViewModels {
    /// <summary>
    /// Commands are exposed as ICommand properties for binding. Most failures reach the view
    /// through ValidationSummary or toasts, not through thrown exceptions.
    /// </summary>
    [UsedImplicitly]
    public class AuthenticationViewModel : ValidatableViewModel, IAnalytical, IFacebookLoginHandler
    {
        /// <summary>
        /// Used only by DoSetTimeZone. Register uses UserDataAccess, which is injected as a
        /// separate parameter of the same type.
        /// </summary>
        private readonly IUserDataAccess _userAccess;

        protected readonly IAuthorize Authorize;

        private readonly ISecurity _security;
        protected readonly ILoggedUser LoggedUser;
        protected readonly IAutoLogin AutoLogin;
        protected readonly ISyncService SyncService;
        protected readonly ICurrentLocation CurrentLocation;
        protected readonly ICurrentTrip CurrentTrip;
        protected readonly IUserDataAccess UserDataAccess;
        protected readonly IAppConfigurationService Configuration;

        private readonly ICommand _showRegistrationCommand;
        private readonly ICommand _webAuthenticationCommand;
        private readonly ICommand _facebookAuthenticationCommand;
        private readonly ICommand _sendForgotPasswordCommand;
        private readonly ICommand _sendFeedbackCommand;
        private readonly ICommand _emailLoginCommand;
	    private readonly ICommand _guestLoginCommand;

        /// <summary>
        /// Outcome of the most recent step. Authentication, sync and time zone steps set it, and
        /// callers check it right after awaiting them. It has no lock and is written inside actions
        /// passed to ShowPreloaderAsync.
        /// </summary>
        private bool _hasErrors;
        /// <summary>
        /// True when _security reports AuthenticationType.Local. DoAuthenticationCommand then skips
        /// syncing and goes straight to the main screen.
        /// </summary>
        private bool _useLocal;
        /// <summary>
        /// Volatile so the unlocked early check in DoAuthenticationCommand reads the latest value.
        /// The check-and-set itself happens under _loggingLock.
        /// </summary>
        private volatile bool _isLogging;
        private readonly object _loggingLock = new object();

        /// <summary>
        /// These start empty rather than null. DoAuthenticationCommand still maps null to empty
        /// before trimming, because the setters accept null.
        /// </summary>
        private string _login = string.Empty;
        private string _password = string.Empty;
        private string _timeZoneId = string.Empty;
        private string _validationSummary = string.Empty;

        /// <summary>
        /// Selects the branch in DoAuthenticationCommand. Web and Facebook logins share that
        /// method, so they share its reentrancy guard.
        /// </summary>
        private enum AuthenticationMethod { Web, Facebook }

        public AuthenticationViewModel(
            ITimeZoneDialogService timeZoneDialogService,
            IUserDataAccess userAccess,
            IAuthorize authorize,
            ISecurity security,
            ILoggedUser loggedUser,
            IAutoLogin autoLogin,
            ISyncService syncService,
            ICurrentLocation currentLocation,
            ICurrentTrip currentTrip,
            IUserDataAccess userDataAccess,
            IAppConfigurationService configuration)
        {
            _userAccess = userAccess;
            Authorize = authorize;
            _security = security;
            LoggedUser = loggedUser;
            AutoLogin = autoLogin;
            SyncService = syncService;
            CurrentLocation = currentLocation;
            CurrentTrip = currentTrip;
            UserDataAccess = userDataAccess;
            Configuration = configuration;
            _showRegistrationCommand = new MvxCommand(DoShowRegistrationCommand);
            _webAuthenticationCommand = new MvxCommand(() => DoAuthenticationCommand(AuthenticationMethod.Web));
            _facebookAuthenticationCommand = new MvxCommand(() => DoAuthenticationCommand(AuthenticationMethod.Facebook));
            _sendForgotPasswordCommand = new MvxCommand(DoSendForgotPasswordCommand);
            _sendFeedbackCommand = new MvxCommand(DoSendFeedbackCommand);
            _emailLoginCommand = new MvxCommand(DoEmailLoginCommand);
            _guestLoginCommand = new MvxCommand(DoGuestLoginCommand);
        }


        /// <summary>
        /// Set from the id returned by a successful authentication. FacebookAuth also stores it for
        /// auto login.
        /// </summary>
        [UsedImplicitly]
        public int UserId { get; private set; }

        /// <summary>
        /// Must be set by the view before FacebookAuthenticationCommand runs. It is passed
        /// unchanged to AuthenticateViaFacebook.
        /// </summary>
        [UsedImplicitly]
        public FacebookData FacebookData { get; set; }

        [UsedImplicitly]
        public ICommand ShowRegistrationCommand { get { return _showRegistrationCommand; } }

        [UsedImplicitly]
        public ICommand WebAuthenticationCommand { get { return _webAuthenticationCommand; } }

        [UsedImplicitly]
        public ICommand FacebookAuthenticationCommand { get { return _facebookAuthenticationCommand; } }

        [UsedImplicitly]
        public ICommand SendForgotPasswordCommand { get { return _sendForgotPasswordCommand; } }

        [UsedImplicitly]
        public ICommand SendFeedbackCommand { get { return _sendFeedbackCommand; } }

        /// <summary>
        /// Opens the email login screen instead of authenticating here.
        /// </summary>
        [UsedImplicitly]
        public ICommand LoginEmail { get { return _emailLoginCommand; } }

        public ICommand GuestLogin { get { return _guestLoginCommand; } }

        /// <summary>
        /// Set by Init. It is null when nothing is stored or auto login is suppressed.
        /// DoFacebookAuthentication reads it to decide whether an offline attempt may go ahead.
        /// </summary>
        [UsedImplicitly]
        public AutoLoginCredentials AutoLoginCredentials { get; set; }

        [UsedImplicitly]
        public string Login
        {
            get { return _login; }
            set
            {
                _login = value;
                RaisePropertyChanged(() => Login);
            }
        }

        [UsedImplicitly]
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        [UsedImplicitly]
        public string TimeZoneId
        {
            get { return _timeZoneId; }
            set
            {
                _timeZoneId = value;
                RaisePropertyChanged(() => TimeZoneId);
            }
        }

        [UsedImplicitly]
        public string ValidationSummary
        {
            get { return _validationSummary; }
            set
            {
                _validationSummary = value;
                RaisePropertyChanged(() => ValidationSummary);
            }
        }

	    public string AnalyticEvent {
		    get { return "Log in Screen"; }
	    }

	    [UsedImplicitly]
        public void Init(string login = "", bool supressAutoLogin = false)
        {
	        LogExtensions.Debug("AuthenticationViewModel: supressAutoLogin = " + supressAutoLogin);
			if (!string.IsNullOrEmpty(login))
            {
				LogExtensions.Debug("AuthenticationViewModel: login is not empty");
                Login = login;
                AutoLoginCredentials = null;
                return;
            }

            // A null result is treated as "no stored credentials".
            var autologinCredentials = AutoLogin.GetCredentials();
	        var isAutoLoginCredentialsEmpty = autologinCredentials == null;
	        LogExtensions.Debug("AuthenticationViewModel: autologin credentials is empty - " + isAutoLoginCredentialsEmpty);
			if (isAutoLoginCredentialsEmpty || supressAutoLogin)
            {
                AutoLoginCredentials = null;
                return;
            }
            Login = autologinCredentials.Login;
            Password = autologinCredentials.Password;
            AutoLoginCredentials = autologinCredentials;
        }

        /// <summary>
        /// Navigation errors are logged and swallowed, so the bound command never throws back into
        /// the view.
        /// </summary>
        private void DoShowRegistrationCommand()
        {
            try
            {
                this.DoShowViewModel<RegistrationViewModel>();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DoEmailLoginCommand()
        {
            try
            {
                this.DoShowViewModel<EmailLoginViewModel>();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

	    /// <summary>
	    /// DoRegistration runs through the base class's DoValidatableAction. This class's Validate
	    /// override is empty.
	    /// </summary>
	    private void DoGuestLoginCommand()
	    {
		    DoValidatableAction(DoRegistration);
	    }

	    /// <summary>
	    /// Being async void, this method must catch its own exceptions. It registers under one
	    /// preloader, syncs under a second, and then opens the main screen with justRegisteredUser
	    /// set. The finally block wipes local data only when _hasErrors is set; the catch block
	    /// shows a toast without changing the flag.
	    /// </summary>
	    private async void DoRegistration()
	    {
		    try
		    {
			    await DialogServiceExtensions.ShowPreloaderAsync(Register);
			    if (_hasErrors) return;
			    const string PreloaderAppMessage = "Setting up Fleet Log...";
			    // The lambda returns a Task, so the preloader call yields a nested task. Unwrap
			    // makes the await wait for SyncData itself to finish.
			    await DialogServiceExtensions.ShowPreloaderAsync(PreloaderAppMessage, async () => await SyncData()).Unwrap();
			    if (_hasErrors) return;
			    this.DoShowViewModel<MainViewModel>(new { justRegisteredUser = true });
		    }
		    catch (Exception ex)
		    {
			    var toastMessage = String.Format("Sorry, some error occurred during registration, try later\n{0}", ex.Message);
			    DialogServiceExtensions.ToastAsync(toastMessage);
		    }
		    finally
		    {
			    if (_hasErrors)
			    {
				    SyncService.DeleteAllData();
			    }
		    }
	    }

	    /// <summary>
	    /// Creates a throwaway account. The login is "guest" followed by a new GUID, and the
	    /// password is a second GUID. The current user and trip are cleared first, and local data
	    /// is deleted when any user row already exists. The account is then registered, logged in,
	    /// saved for auto login, upserted locally and set as LoggedUser.
	    /// </summary>
	    private void Register()
	    {
		    string userLogin = "guest"+ Guid.NewGuid();
		    string password = Guid.NewGuid().ToString();
		    try {
			    LoggedUser.User = null;
			    CurrentTrip.Reset();
			    var anyUsers = UserDataAccess.SelectAll().Any();
			    if (anyUsers)
			    {
				    SyncService.DeleteAllData();
			    }

				// The Olson lookup uses the device's time zone display name. When the lookup
				// returns null, "US/Eastern" is used.
				string timeZoneId = TimeZoneLookup.GetTimeZoneFromOlson(TimeZoneInfo.Local.DisplayName);
			    var timeZone = (timeZoneId == null) ? "US/Eastern": timeZoneId;
			    var newUser = new UserRegistrationData
			    {
				    FirstName = "Guest",
				    LastName = "User",
				    Email = userLogin,
				    Login = userLogin,
				    Password = password, 
				    UserDisplayId = string.Empty,
				    TimeZoneName = timeZone
				};
			    var location = CurrentLocation.Location;
			    // Registration errors show the server's message here. Any other exception falls
			    // through to the outer catch, which shows a connection toast.
			    try {
					var currentAppVersion = Configuration.GetAppVersion();
				    Authorize.Registration(newUser, currentAppVersion, location);
				    var logged = Authorize.LogIn(userLogin, password, currentAppVersion, location);
				    AutoLogin.SetCredentials(userLogin, password);
					//set logged user here to allow sync of all data after login.

					var user = logged.User;
					// Upsert: insert when no local row has this id, otherwise update the existing
					// row.
					if (UserDataAccess.Select(user.Id) == null)
					{
						UserDataAccess.Insert(user);
					}
					else
					{
						UserDataAccess.Update(user);
					}
					LoggedUser.User = user;
					LoggedUser.IsFacebookUser = false;
				    LoggedUser.DriverStatus = logged.DriverStatus;

				    MixPanelExtensions.IdentifyCurrentUser(true);
				    MixPanelExtensions.TrackEvent("Guest Login");
					// DoRegistration reads this to decide whether to continue and whether to wipe
					// data.
					_hasErrors = false;
				}
				catch (ErrorOnRegistrationException ex) 
				{
					var toastMessage = String.Format("Sorry, some error occurred during registration, try later\n{0}", ex.Message);
					DialogServiceExtensions.ToastAsync(toastMessage);
					_hasErrors = true;
				}

		    }
			catch (Exception ex)
		    {
			    ex.Log();
			    DialogServiceExtensions.ToastAsync("Can't sign up right now, check your internet connection.");
				_hasErrors = true;
		    }
	    }

	    private void DoSendForgotPasswordCommand()
        {
            try
            {
                this.DoShowViewModel<WebViewModel>(new
                {
                    url = $"{Settings.SiteUrl}/Account/ForgotPassword"
                });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DoSendFeedbackCommand()
        {
            try
            {
                this.DoShowViewModel<WebViewModel>(new { url = Settings.SupportUrl });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Double-checked guard: the unlocked read of _isLogging gives a fast exit, then the flag
        /// is checked again and set under the lock. Two quick taps therefore start only one login.
        /// The flag is cleared under the same lock in the finally block.
        /// </summary>
        private async void DoAuthenticationCommand(AuthenticationMethod authenticationMethod)
        {
	        if (_isLogging) return;
	        var lockTaken = false;
	        try
	        {
		        Monitor.Enter(_loggingLock, ref lockTaken);
		        if (_isLogging) return;
		        _isLogging = true;
	        }
	        finally
	        {
		        if (lockTaken)
		        {
			        Monitor.Exit(_loggingLock);
		        }
	        }

	        try
	        {
		        // Writes the backing fields directly, so no PropertyChanged is raised for the
		        // trimmed values.
		        _login = !string.IsNullOrEmpty(_login) ? _login.Trim() : string.Empty;
		        _password = !string.IsNullOrEmpty(_password) ? _password.Trim() : string.Empty;

		        switch (authenticationMethod)
		        {
			        case AuthenticationMethod.Web:
				        await DoWebAuthentication();
				        break;
			        case AuthenticationMethod.Facebook:
				        await DoFacebookAuthentication();
				        break;
		        }
		        // Authentication failed. The finally block signs out if a session exists.
		        if (_hasErrors) return;

		        // Dereferences LoggedUser.User with no null check. A user with no time zone gets
		        // the device's zone (or "US/Eastern"), which is saved, then synced, then the main
		        // screen opens.
		        if (string.IsNullOrEmpty(LoggedUser.User.TimeZoneId))
		        {
			        var timeZoneId = TimeZoneLookup.GetTimeZoneFromOlson(TimeZoneInfo.Local.DisplayName);
			        TimeZoneId = (timeZoneId == null) ? "US/Eastern" : timeZoneId;
			        await AfterSelectTimeZone(TimeZoneId);
		        }
		        else if (_useLocal)
		        {
			        MixPanelExtensions.IdentifyCurrentUser(false);
			        MixPanelExtensions.TrackEvent("User logged in");
			        GoToMain();
		        }
		        else
		        {
			        await SyncData();
			        if (_hasErrors) return;
			        GoToMain();
			        CloseCommand.Execute(null);
		        }
	        }
	        catch (OperationCanceledException)
	        {
		        _hasErrors = true;
		        ValidationSummary = string.Empty;
	        }
	        catch (InternetConnectionUnavailableException)
	        {
		        DialogServiceExtensions.ToastAsync("No internet connection right now!");
		        ValidationSummary = string.Empty;
	        }
	        catch (SQLiteException ex) when (ex.Message.Contains("Constraint"))
	        {
		        if (ex.Message.Contains("Constraint"))
		        {
			        _hasErrors = true;
		        }
	        }
	        catch (Exception ex)
	        {
		        ex.LogWithContext("General exception during login sync");
		        ValidationSummary = String.Format("Sorry, some error occurred during authorization, try later\n{0}", ex.Message);
	        }
	        finally
	        {
		        // On any failure flagged by _hasErrors, an active session is ended so no
		        // half-logged-in state remains.
		        if (_hasErrors && _security.IsLogged)
		        {
			        _security.SignOut();
		        }

				bool isTaken = false;
		        try
		        {
			        Monitor.Enter(_loggingLock, ref isTaken);
			        _isLogging = false;
		        }
		        finally
		        {
			        // Ensure that the lock is released.
			        if (isTaken)
			        {
				        Monitor.Exit(_loggingLock);
			        }
		        }
	        }
        }

	    /// <summary>
	    /// The check runs after trimming. For example, a password of "   " becomes empty and is
	    /// rejected here, without a preloader.
	    /// </summary>
	    private async Task DoWebAuthentication()
        {
            if (string.IsNullOrEmpty(_login) || string.IsNullOrEmpty(_password))
            {
                _hasErrors = true;
                ValidationSummary = "Fields login and password are required!";
            }
            else await DialogServiceExtensions.ShowPreloaderAsync("logging in...", WebAuthenticate);
        }

	    /// <summary>
	    /// A null id from Authenticate is a failure that sets no message. On success the
	    /// credentials are saved for auto login and analytics identifies the user.
	    /// </summary>
	    private void WebAuthenticate ()
        {
            try
            {
                ValidationSummary = String.Empty;
                _hasErrors = false;
                _useLocal = false;
                _hasErrors = false;
                AuthenticationType authenticationType;
                int? userId = _security.Authenticate(_login, _password, out authenticationType);
                if (!userId.HasValue)
                {
                    _hasErrors = true;
                    return;
                }
                _hasErrors = false;
                _useLocal = authenticationType == AuthenticationType.Local;
                UserId = userId.Value;
                AutoLogin.SetCredentials(_login, _password);
                MixPanelExtensions.IdentifyCurrentUser(false);
                MixPanelExtensions.TrackEvent("User logged in");
            }
            catch (InvalidPasswordException)
            {
                _hasErrors = true;
                ValidationSummary = "Username or password is incorrect";
            }
            catch (ErrorOnAuthorizationException ex)
            {
                ex.Log();
                ValidationSummary = "Some error occurred during authorization, try later.";
                _hasErrors = true;
            }
        }

	    /// <summary>
	    /// The attempt is rejected when the device is offline and either nothing is stored or the
	    /// stored credentials have a blank FacebookUserId. When offline with a stored
	    /// FacebookUserId, it goes ahead. Exceptions are logged and rethrown, so
	    /// DoAuthenticationCommand's catches show the toast or message.
	    /// </summary>
	    private async Task DoFacebookAuthentication()
	    {
		    try {
			    var isInternetAvailable = await IsInternetConnectionAvailableAsync();
				if (AutoLoginCredentials == null && !isInternetAvailable 
					|| AutoLoginCredentials != null && string.IsNullOrWhiteSpace (AutoLoginCredentials.FacebookUserId) && !isInternetAvailable)
				{
					throw new InternetConnectionUnavailableException();
				}
				await DialogServiceExtensions.ShowPreloaderAsync("Setting up Fleet Log...", FacebookAuth);
		    }
		    catch (Exception ex) {
				ex.LogWithContext ("Error with Facebook Authentication");
			    throw;
		    }
	    }

	    /// <summary>
	    /// Follows the same flow as WebAuthenticate, but stores only the user id for auto login.
	    /// When isFacebookUserRegistered is true the analytics event is "User signed"; otherwise it
	    /// is "User logged in".
	    /// </summary>
	    private void FacebookAuth()
        {
            try
            {
                ValidationSummary = String.Empty;
                _hasErrors = false;
                _useLocal = false;
                _hasErrors = false;
                AuthenticationType authenticationType;
                bool isFacebookUserRegistered;
                int? userId = _security.AuthenticateViaFacebook(FacebookData, out authenticationType, out isFacebookUserRegistered);
                if (!userId.HasValue)
                {
                    _hasErrors = true;
                    return;
                }
                _hasErrors = false;
                _useLocal = authenticationType == AuthenticationType.Local;
                UserId = userId.Value;
                // Stores the app's own user id as a string, not an id taken from FacebookData.
                AutoLogin.SetFacebookUserId(UserId.ToString());
                MixPanelExtensions.IdentifyCurrentUser(isFacebookUserRegistered);
	            if (isFacebookUserRegistered)
	            {
					MixPanelExtensions.TrackEvent("User signed");
	            }
	            else
	            {
					MixPanelExtensions.TrackEvent("User logged in");
				}
				MixPanelExtensions.TrackEvent("Facebook Login");
            }
            catch (ErrorOnAuthorizationException ex)
            {
                ex.LogWithContext("Error with background Facebook Auth work");
                ValidationSummary = "Some error occurred during facebook authorization, please try later.";
                _hasErrors = true;
            }
        }

        /// <summary>
        /// Runs DoSetTimeZone under a preloader, then SyncData, then opens the main screen when no
        /// error is flagged.
        /// </summary>
        private async Task AfterSelectTimeZone(string timeZoneId)
        {
            TimeZoneId = timeZoneId;
			await DialogServiceExtensions.ShowPreloaderAsync("updating Time Zone Info...", DoSetTimeZone);
			await SyncData();
			if (_hasErrors) return;
			GoToMain();

        }

        /// <summary>
        /// Only the log sync can fail the login, and only when LoginConfig.SyncOnLogin is true.
        /// Supporting objects sync on a task that is not awaited, so the main screen can open while
        /// that task is still running.
        /// </summary>
        private async Task SyncData()
        {
            if (!_hasErrors && LoginConfig.SyncOnLogin)
            {
                await DialogServiceExtensions.ShowPreloaderAsync("Setting up Fleet Log...", SyncLogs);
            }
            if (_hasErrors) return;
            // The task is created and then started on the default scheduler. Its errors are only
            // logged, inside DoSyncSupportingObjects.
            var task = new Task(DoSyncSupportingObjects);
            task.Start();
        }

        /// <summary>
        /// A false result wipes all local data and flags an error with no message. An exception
        /// keeps the data but sets a message.
        /// </summary>
        private void SyncLogs()
        {
            try
            {
                var syncResult = SyncService.SyncLogs();
                if (syncResult)
                {
                    _hasErrors = false;
                }
                else
                {
                    SyncService.DeleteAllData();
                    _hasErrors = true;
                }
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Exception while syncing logs");
                ValidationSummary = "Some error occurred during logs synchronization.";
                _hasErrors = true;
            }
        }

        /// <summary>
        /// Each of these sync wrappers logs and swallows its exception, so one failure does not
        /// stop the next step in DoSyncSupportingObjects.
        /// </summary>
        private void SyncTripsAndStops()
        {
            try
            {
                SyncService.SyncTrips();
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Exception while syncing trips and stops");
            }
        }

        private void SyncDvirs()
        {
            try
            {
                SyncService.SyncDvirs();
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Exception while syncing DVIRs");
            }
        }

        private void SyncDocuments()
        {
            try
            {
                SyncService.SyncDocuments();
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Exception while syncing documents");
            }
        }

        private void SyncImages()
        {
            try
            {
                SyncService.SyncImages();
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Exception while syncing images");
            }
        }

        private void GoToMain()
        {
            this.DoShowViewModel<MainViewModel>();
        }

        /// <summary>
        /// Saves the zone locally with NeedSync set to true, then sends it to the server on a
        /// background task. NeedSync is cleared only when ChangeProfile returns true. _hasErrors is
        /// cleared before that task finishes, so server failures never block the login.
        /// </summary>
        private void DoSetTimeZone()
        {
            try
            {
                var user = LoggedUser.User;
                user.TimeZoneId = TimeZoneId;
                var dbUser = _userAccess.Select(user.Id);
                dbUser.TimeZoneId = user.TimeZoneId;
                dbUser.NeedSync = true;
                _userAccess.Update(dbUser);
                LoggedUser.User = user;

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var result = Authorize.ChangeProfile(user);
                        if (!result) return;
                        dbUser.NeedSync = false;
                        _userAccess.Update(dbUser);
                    }
                    catch (Exception ex)
                    {
                        ex.LogWithContext("Error while changing user profile/setting time zone");
                    }
                });

                _hasErrors = false;
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Error while setting using time zone");
                ValidationSummary = string.Format(
                    "Sorry, some error occurred during changing Home Terminal Timezone, try later\n{0}", ex.Message);
                _hasErrors = true;
            }
        }

        /// <summary>
        /// Nothing to validate. Guest login passes through DoValidatableAction with no checks from
        /// this class.
        /// </summary>
        protected override void Validate ()
        {
        }

	    /// <summary>
	    /// Runs trips, DVIRs, documents and images in that order. Each call catches its own errors,
	    /// so every later step still runs after an earlier one fails.
	    /// </summary>
	    private void DoSyncSupportingObjects ()
	    {
		    try {
			    SyncTripsAndStops();
			    SyncDvirs();
			    SyncDocuments();
			    SyncImages();
		    }
		    catch (Exception ex) {
			    ex.LogWithContext ("An error occurred while syncing supporting objects");
		    }
	    }
    }
}
