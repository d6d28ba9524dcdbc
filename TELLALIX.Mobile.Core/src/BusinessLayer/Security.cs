/*
 * Signs a user in and out and keeps the shared session state (the ILoggedUser holder and the
 * IsLogged flag) in step with the local user store. Password sign-in tries stored credentials
 * first and falls back to the web service, while Facebook sign-in tries a saved Facebook id, then
 * a stored e-mail, then the web service. Every sign-in path starts with PreAuthenticate, and a
 * successful one sets the logged user before raising LoggedIn. Signing out wipes local data
 * through the sync service before clearing the session and raising LoggedOut.
 */
using System;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
	public class Security : ISecurity
	{
		#region Properties, Indexers
		public event EventHandler LoggedIn;
		public event EventHandler LoggedOut;

		private readonly ILoggedUser _loggedUser;
		private readonly ISyncService _syncService;
		private readonly IAuthorize _authorize;
		private readonly IUserDataAccess _userDataAccess;
		private readonly ICurrentLocation _currentLocation;
		private readonly IAppConfigurationService _configuration;
		private readonly ICurrentTrip _currentTrip;
		private readonly IAutoLogin _autoLogin;
		private readonly IToolService _toolService;
		private readonly INotificationManager _notificationManager;
		/// <summary>
		/// Backs IsLogged; set only on successful sign-in, cleared by PreAuthenticate and by a
		/// completed sign-out.
		/// </summary>
		private bool _isLogged;
		public bool IsLogged => _isLogged;
		#endregion

		public Security(ISyncService syncService, IAuthorize authorize, IUserDataAccess userDataAccess,
						ICurrentLocation currentLocation, IAppConfigurationService configuration, ICurrentTrip currentTrip,
						ILoggedUser loggedUser, IAutoLogin autoLogin, IToolService toolService,
						INotificationManager notificationManager)
		{
			_syncService = syncService;
			_authorize = authorize;
			_userDataAccess = userDataAccess;
			_currentLocation = currentLocation;
			_configuration = configuration;
			_currentTrip = currentTrip;
			_loggedUser = loggedUser;
			_autoLogin = autoLogin;
			_toolService = toolService;
			_notificationManager = notificationManager;
		}

		#region Methods

		/// <summary>
		/// Returns false only when the sync service fails to delete local data; the session is then
		/// left unchanged. With no logged user it just clears the user table and returns true.
		/// </summary>
		public bool SignOut()
		{
			_notificationManager.CancelNotifications();
			var loggedUser = _loggedUser.User;
			if (loggedUser == null)
			{
				_userDataAccess.DeleteAll();
				return true;
			}
			if (!_syncService.DeleteAllData())
				return false;

			_autoLogin.ForgetCredentials();
			_authorize.LogOff(loggedUser.Id);
			_userDataAccess.DeleteAll();
			_isLogged = false;
			// LoggedOut is raised before _loggedUser.User is cleared, so handlers can still read
			// the user who is leaving.
			var loggedOutEvent = LoggedOut;
			loggedOutEvent?.Invoke(this, new EventArgs());
			_loggedUser.User = null;

			return true;
		}

		public bool? ForgotPassword(string email)
		{
			var result = _authorize.ForgotPassword(email);
			return result;
		}

		/// <summary>
		/// Assumes a user is logged in. A null or false result from the service is returned without
		/// touching local data. On true, the stored user's login, e-mail and password switch to the
		/// new values and the auto-login credentials are replaced, so the next local sign-in
		/// matches them.
		/// </summary>
		public bool? CompleteGuestRegistration(string newEmail, string password)
		{
			var user = _loggedUser.User;
			var result = _authorize.CompleteGuestRegistration(user.Login, password, newEmail);
			if (result != true)
				return result;

			user.Login = newEmail;
			user.Email = newEmail;
			user.Pass = password;
			_userDataAccess.Update(user, false);
			_autoLogin.SetCredentials(newEmail, password);
			return result;
		}

		/// <summary>
		/// A local match needs a case-insensitive login and an exact password. If it fails and the
		/// login is not among the stored users, all local data is deleted before the online
		/// attempt. Throws when there is no internet or the service rejects the credentials;
		/// otherwise returns the user id and reports which path succeeded.
		/// </summary>
		public int? Authenticate(string login, string password, out AuthenticationType authenticationType)
		{
			PreAuthenticate();
			var loggedInEvent = LoggedIn;
			var authenticateViaLocal = AuthenticateViaLocal(login, password);
			if (authenticateViaLocal)
			{
				_isLogged = true;
				loggedInEvent?.Invoke(this, new EventArgs());
				authenticationType = AuthenticationType.Local;
				return _loggedUser.User.Id;
			}

			var users = _userDataAccess.SelectAll();
			if (!users.Any(x => string.Equals(x.Login, login, StringComparison.CurrentCultureIgnoreCase)))
			{
				_syncService.DeleteAllData();
			}

			var isInternetAvailable = _toolService.IsInternetAvailable();
			if (!isInternetAvailable)
			{
				throw new InternetConnectionUnavailableException();
			}

			var authenticateViaWebService = AuthenticateViaWebService(login, password);
			if (authenticateViaWebService < 0)
			{
				throw new InvalidPasswordException();
			}
			_isLogged = true;
			// LoggedIn is read again after the web call, so handlers added during that call are
			// raised too.
			loggedInEvent = LoggedIn;
			loggedInEvent?.Invoke(this, new EventArgs());
			authenticationType = AuthenticationType.WebService;
			return authenticateViaWebService;
		}

		private bool AuthenticateViaLocal(string login, string password)
		{
			var users = _userDataAccess.SelectWhere(x => string.Equals(x.Login, login, StringComparison.CurrentCultureIgnoreCase) && x.Pass == password)
				.ToList();
			var user = users.FirstOrDefault();

			if (user == null)
				return false;

			_loggedUser.User = user;
			_loggedUser.IsFacebookUser = false;
			return true;
		}

		/// <summary>
		/// Returns -1 when the service returns no result. Otherwise it inserts or updates the
		/// returned user, matched by id, and fills the session, including the driver status that
		/// only the server supplies.
		/// </summary>
		private int AuthenticateViaWebService(string login, string password)
		{
			var location = _currentLocation.Location;
			var appVersion = _configuration.GetAppVersion();
			var result = _authorize.LogIn(login, password, appVersion, location);

			if (result == null)
			{
				return -1;
			}

			var user = result.User;
			if (_userDataAccess.Select(user.Id) == null)
			{
				_userDataAccess.Insert(user, true);
			}
			else
			{
				_userDataAccess.Update(user, true);
			}

			_loggedUser.User = user;
			_loggedUser.IsFacebookUser = false;
			_loggedUser.DriverStatus = result.DriverStatus;
			return user.Id;
		}

		/// <summary>
		/// A saved Facebook user id is matched against stored user ids as strings, and a local
		/// sign-in by e-mail is tried next. When neither matches, any stored users' data is wiped
		/// before the online login. justRegistered comes from the server and is false on both local
		/// paths.
		/// </summary>
		public int? AuthenticateViaFacebook(FacebookData facebookData, out AuthenticationType authenticationType,
			out bool justRegistered)
		{
			PreAuthenticate();
			var users = _userDataAccess.SelectAll().ToArray();

			#region If user data exist locally
			var autoLoginCreds = _autoLogin.GetCredentials();
			if (autoLoginCreds != null && !string.IsNullOrWhiteSpace(autoLoginCreds.FacebookUserId))
			{
				var user = users.First(x => string.Equals(x.Id.ToString(), autoLoginCreds.FacebookUserId, StringComparison.CurrentCultureIgnoreCase));
				_loggedUser.User = user;
				_loggedUser.IsFacebookUser = true;
				authenticationType = AuthenticationType.Local;
				_isLogged = true;
				LoggedIn?.Invoke(this, new EventArgs());
				justRegistered = false;
				return user.Id;
			}

			var facebookEmail = facebookData.Email;

			var localUser =
				users.FirstOrDefault(x => string.Equals(x.Email, facebookEmail, StringComparison.CurrentCultureIgnoreCase));
			if (localUser != null)
			{
				var user = users.First(x => string.Equals(x.Email, facebookEmail, StringComparison.CurrentCultureIgnoreCase));
				_loggedUser.User = user;
				_loggedUser.IsFacebookUser = true;
				authenticationType = AuthenticationType.Local;
				_isLogged = true;
				LoggedIn?.Invoke(this, new EventArgs());
				justRegistered = false;
				return user.Id;
			}
			#endregion

			if (users.Length > 0)
			{
				_syncService.DeleteAllData();
			}

			var location = _currentLocation.Location;
			var result = _authorize.LogInFacebook(facebookData, _configuration.GetAppVersion(), location);
			var logedUser = result.User;

			if (_userDataAccess.Select(logedUser.Id) == null)
			{
				_userDataAccess.Insert(logedUser, true);
			}
			else
			{
				_userDataAccess.Update(logedUser, true);
			}
			_loggedUser.User = logedUser;
			_loggedUser.IsFacebookUser = true;
			_loggedUser.DriverStatus = result.DriverStatus;
			_isLogged = true;
			LoggedIn?.Invoke(this, new EventArgs());
			authenticationType = AuthenticationType.WebService;
			justRegistered = result.User.JustRegistered;
			return logedUser.Id;
		}

		/// <summary>
		/// Runs before every sign-in attempt, so a failed attempt leaves no user logged in and the
		/// current trip reset.
		/// </summary>
		private void PreAuthenticate()
		{
			_loggedUser.User = null;
			_isLogged = false;
			_currentTrip.Reset();
		}
		#endregion
	}
}
