/*
 * Backs the user profile screen. It shows the logged-in user's login, password, email and
 * auto-change-status flag, saves edits to the local database and then to the server, and signs the
 * user out. A save marks the local row as needing sync before the server call and clears that mark
 * only when the server accepts the change. Sign-out has three branches: guests are warned or
 * offered registration, users with unsynced data may sync first, and everyone else signs out
 * directly. Each long call runs behind a preloader.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public class UserProfileViewModel : ValidatableViewModel, IAnalytical
	{
		private readonly IUserDataAccess _dataAccess;
		private readonly IAuthorize _authorize;
		private readonly ILoggedUser _loggedUser;
		private readonly ICommand _saveCommand;
		private readonly ICommand _signOutCommand;
		private bool _autoChangeStatus;
		private readonly ISyncService _syncService;
		private readonly ISecurity _security;
		private readonly IAutoLogin _autoLogin;


		public string AnalyticEvent
		{
			get { return "User profile screen"; }
		}

		private string _confirmPassword = string.Empty;
		private string _email = string.Empty;
		private string _firstName = string.Empty;
		private string _login = string.Empty;
		private string _password = string.Empty;
		private string _secondName = string.Empty;
		private string _validationSummary = string.Empty;

		public UserProfileViewModel(IUserDataAccess dataAccess, IAuthorize authorize, ILoggedUser loggedUser,
			ISyncService syncService, ISecurity security, IVersionInfo versionInfo, IAutoLogin autoLogin)
		{
			_dataAccess = dataAccess;
			_authorize = authorize;
			_loggedUser = loggedUser;
		    _syncService = syncService;
			_security = security;
			_autoLogin = autoLogin;
			_saveCommand = new MvxCommand(DoSaveCommand);
			_signOutCommand = new MvxCommand(DoSignOutCommand);

			// Fields are filled from _loggedUser.User once, at construction, so a logged user must
			// exist before this view model is created.
			Login = _loggedUser.User.Login;
			Password = _loggedUser.User.Pass;
			Email = _loggedUser.User.Email;
			AutoChangeStatus = _loggedUser.User.AutoChangeStatus;

		    VersionNumber = "v" + versionInfo.VersionName;
		}

		public ICommand SaveCommand
		{
			get { return _saveCommand; }
		}

		[UsedImplicitly]
		public ICommand SignOutCommand
		{
			get { return _signOutCommand; }
		}

		public string VersionNumber { get; set; }

		public string Email
		{
			get { return _email; }
			set
			{
				_email = value;
				RaisePropertyChanged(() => Email);
			}
		}

		public string Login
		{
			get { return _login; }
			set
			{
				_login = value;
				RaisePropertyChanged(() => Login);
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				RaisePropertyChanged(() => Password);
			}
		}

		public string ConfirmPassword
		{
			get { return _confirmPassword; }
			set
			{
				_confirmPassword = value;
				RaisePropertyChanged(() => ConfirmPassword);
			}
		}

		public bool AutoChangeStatus
		{
			get { return _autoChangeStatus; }
			set
			{
				_autoChangeStatus = value;
				RaisePropertyChanged(() => AutoChangeStatus);
			}
		}

		public string ValidationSummary
		{
			get { return _validationSummary; }
			set
			{
				_validationSummary = value;
				RaisePropertyChanged(() => ValidationSummary);
			}
		}

		protected override void TrimStrings()
		{
			_firstName = _firstName.Trim();
			_secondName = _secondName.Trim();
		}

		protected override void Validate()
		{
		}

		/// <summary>
		/// Hides the settings popup before the base close. Any exception is logged rather than
		/// rethrown.
		/// </summary>
		protected override void DoCloseCommand()
		{
			try
			{
                //close popup
                SettingsMenuServiceExtension.Hide();
                base.DoCloseCommand();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		public void DoSaveCommand()
		{
			DoValidatableAction(() => DoSaveProfile());
		}

		/// <summary>
		/// ValidationSummary is cleared first, so the screen closes only if SaveProfile finishes
		/// without writing an error message.
		/// </summary>
		private async void DoSaveProfile()
		{
			ValidationSummary = string.Empty;
			await DialogServiceExtensions.ShowPreloaderAsync(SaveProfile);
			if (string.IsNullOrEmpty(ValidationSummary))
				DoCloseCommand();
		}

		/// <summary>
		/// Password and AutoChangeStatus go onto the in-memory logged user first. That user is then
		/// both copied into the database row and sent to the server.
		/// </summary>
		private void SaveProfile()
		{
			try
			{
				var user = _loggedUser.User;

				user.Pass = Password;
				user.AutoChangeStatus = AutoChangeStatus;

				var dbUser = _dataAccess.Select(user.Id);

				// Names and time zone come from the logged user, not from this screen, so only
				// password and auto-status actually change here.
				dbUser.FirstName = user.FirstName;
				dbUser.LastName = user.LastName;
				dbUser.Pass = user.Pass;
				dbUser.TimeZoneId = user.TimeZoneId;
				dbUser.AutoChangeStatus = user.AutoChangeStatus;

				// The row is saved with NeedSync true before the server call. If ChangeProfile
				// returns false or throws, the change stays flagged locally for a later sync.
				dbUser.NeedSync = true;
				_dataAccess.Update(dbUser, true);

				// The database row becomes the logged user. Auto-login credentials are updated for
				// everyone except Facebook users.
				_loggedUser.User = dbUser;
				if (!_loggedUser.IsFacebookUser)
					_autoLogin.SetCredentials(dbUser.Login, dbUser.Pass);

				var isSynced = _authorize.ChangeProfile(user);
				if (!isSynced)
					return;

				dbUser.NeedSync = false;
				_dataAccess.Update(dbUser, true);
			}
			catch (Exception ex)
			{
				// Any failure sets this message, which stops DoSaveProfile from closing the
				// screen.
				ValidationSummary = string.Format("Sorry, some error occurred during changing user profile, try later\n{0}",
					ex.Message);
			}
		}

		private void DoSignOutCommand()
		{
			try
			{
				// "Yes, continue" signs a guest out without syncing, and "Register" opens the
				// guest registration screen instead.
				if (_loggedUser.IsGuest)
				{
					DialogServiceExtensions.ShowAlert("If you log out you will lose all your data. Are you sure?", "Guest Account",
						"Yes, continue", "Register", () =>
						{
							SignOut(false);
							return true;
						}, () =>
						{
							this.DoShowViewModel<GuestRegisterViewModel>();
							return true;
						}, true);
					return;
				}

				// If data is unsynced, "Yes" syncs and then signs out, while "No" runs StayHere,
				// which does nothing but return false. With no pending data the sign-out runs
				// straight away.
				var isSynced = _syncService.CheckIsSynced();
				if (!isSynced)
				{
					DialogServiceExtensions.ShowAlertWithYesNoBtns("Unsynchronized data exists. Would you like to synchronize and log out?",
						"Warning", () =>
						{
							SignOut(true);
							return true;
						}, StayHere, false);
					return;
				}
				SignOut(false);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private static bool StayHere()
		{
			return false;
		}

		/// <summary>
		/// If the send-only sync reports failure, the method returns and the user stays signed in.
		/// </summary>
		private async void SignOut(bool doSync)
		{
			try
			{
				if (doSync)
				{
					//Sync all via preloader
					var success =
						await DialogServiceExtensions.ShowPreloaderAsync(SyncAllSendOnly);

					//if error - cancel sign out
					if (!success)
					{
						return;
					}
				}

				// The authentication screen opens with supressAutoLogin set to true only when
				// _security.SignOut returns true. Otherwise the user remains on this screen.
				var signedOut =
					await DialogServiceExtensions.ShowPreloaderAsync(SignOutUser);
				if (!signedOut)
					return;

				//show auth screen
				DoShowViewModel<AuthenticationViewModel>(new { supressAutoLogin = true });
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// These two wrappers exist so the sync and sign-out calls can be passed to the preloader
		/// as bool-returning functions.
		/// </summary>
		private bool SyncAllSendOnly()
		{
			return _syncService.SyncAllSendOnly();
		}

		private bool SignOutUser()
		{
			return _security.SignOut();
		}
	}
}
