/*
 * After sign-in, Init picks the stored user for the current session, stamps the configured app
 * version on it and starts a background profile sync. It then restores that user's duty status and
 * current trip. If no user is found or a step throws, Init navigates to the authentication screen
 * instead. Every other public method opens one screen through DoShowViewModel, passing navigation
 * parameters as an anonymous object. The _justRegisteredUser flag, set by Init, lets
 * InvokeUserJustRegistered raise UserJustRegistered at most once.
 */
namespace TELLALIX.Mobile.Core.ViewModels
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using AccessLayer.DataBase;
	using BusinessLayer;
	using Cirrious.MvvmCross.ViewModels;
	using ServiceLayer.DataBase;
	using ServiceLayer.PlatformSpecific;
	using ServiceLayer.Web;
	using Entities.DB;
	using Entities.Enums;
	using Entities.DTO;
	using Utility.Extensions;

	public class MainViewModel : BaseViewModel
	{
		private readonly ILogEventDataAccess _logDataAccess;
		private readonly ITripService _tripService;
		private readonly ICurrentTrip _currentTrip;
		private readonly IUserDataAccess _userDataAccess;
		private readonly ILoggedUser _loggedUser;

		/// <summary>
		/// Set from Init's argument and cleared the first time UserJustRegistered is raised.
		/// </summary>
		private bool _justRegisteredUser;
		public event EventHandler UserJustRegistered;

		private readonly ICommand _showDashboardCommand;
		private readonly IAppConfigurationService _appConfiguration;
		private readonly ISynchronize _synchronize;
		private readonly IAuthorize _authorize;

		public MainViewModel(
			IUserDataAccess userDataAccess,
			ILogEventDataAccess logDataAccess,
			ITripService tripService,
			ILoggedUser loggedUser,
			ICurrentTrip currentTrip,
			ISynchronize synchronize,
			IAppConfigurationService appConfiguration,
			IAuthorize authorize)
		{
			_logDataAccess = logDataAccess;
			_userDataAccess = userDataAccess;
			_tripService = tripService;
			_loggedUser = loggedUser;
			_currentTrip = currentTrip;
			_synchronize = synchronize;
			_appConfiguration = appConfiguration;
			_authorize = authorize;

			_showDashboardCommand = new MvxCommand(DoShowDashboardCommand);
		}

		public ICommand ShowDashboardCommand
		{
			get { return _showDashboardCommand; }
		}

		public void Init(bool justRegisteredUser = false)
		{
			try
			{
				_justRegisteredUser = justRegisteredUser;

				var users = _userDataAccess.SelectAll().ToArray();
				// With no logged user the predicate is true for every row, so the first stored
				// user is taken. Otherwise only the row with the matching Id qualifies, or null if
				// there is none.
				var user = users.FirstOrDefault(x => _loggedUser.User == null || x.Id == _loggedUser.User.Id);

				var appVersion = _appConfiguration.GetString("appVersion", string.Empty);

				// The version stamp and the sync only happen when there is a user and the
				// appVersion setting is not blank.
				if (user != null && !string.IsNullOrWhiteSpace(appVersion))
				{
					user.MobAppVersion = appVersion;
					_userDataAccess.Update(user, true);

					// The sync is started and not awaited, so Init carries on at once, and
					// exceptions inside the task are not caught by the surrounding catch. Only an
					// explicit true result clears the sync flags; null or false leaves the user
					// marked for sync.
					Task.Factory.StartNew(() =>
					{
						var result = _synchronize.SyncUserProfile(user, _authorize);

						if (result ?? false)
						{
							user.SyncType = SyncType.None;
							user.NeedSync = false;

							_userDataAccess.Update(user, false);
						}
					});
				}

				// Assigned even when null, which clears any previously logged user.
				_loggedUser.User = user;

				if (user != null)
				{
					// Returning here skips the login navigation. An exception anywhere above,
					// including inside DoGetUserInfo, falls through to it.
					DoGetUserInfo();
					return;
				}
			}
			catch (Exception ex)
			{
				ex.LogWithContext("Failed to check for existing user");
			}

			try
			{
				DoShowViewModel<AuthenticationViewModel>(new {supressAutoLogin = false});
			}
			catch (Exception ex)
			{
				ex.LogWithContext("Failed to send user back to login screen");
			}
		}

		private void DoGetUserInfo()
		{
			var loggedUserId = _loggedUser.User.Id;
			var events = _logDataAccess.SelectAll().ToArray();
			var hasEvents = events.Any(x => x.CreatedBy == loggedUserId);

			// Takes the status of the user's latest event by Started, or OffDuty if the user has
			// none. For events started at 08:00 and 10:00, the 10:00 event's status is used.
			var status = (DriverStatus) (hasEvents
				? events
					.Where(x => x.CreatedBy == loggedUserId)
					.OrderBy(x => x.Started)
					.Last()
					.Status
				: (int) DriverStatus.OffDuty);

			_loggedUser.DriverStatus = status;

			var trip = _tripService.LoadCurTrip(loggedUserId);
			// When no trip loads, the current trip is left as it was.
			if (trip != null)
			{
				_currentTrip.SetTrip(trip);
			}
		}

		public void InvokeUserJustRegistered()
		{
			// Does nothing unless Init received true and a handler is attached. The flag is
			// cleared before raising the event so it fires only once.
			if (!_justRegisteredUser || UserJustRegistered == null)
			{
				return;
			}

			_justRegisteredUser = false;
			UserJustRegistered(this, EventArgs.Empty);
		}

		public void ShowTrip(string tripId)
		{
			DoShowViewModel<TripViewModel>(new {tripId});
		}

		public void ShowLoadTrack(string loadId)
		{
			DoShowViewModel<LoadCheckinViewModel>(new {loadId});
		}

		public void RateShipper(string shipperId)
		{
			// Convert.ToInt32 throws FormatException for a non-numeric id and returns 0 for null.
			DoShowViewModel<RateShippersViewModel>(new {action = RateShippersViewModel.RateAction.Rate, shipperId = Convert.ToInt32(shipperId)});
		}

		public void ShowShipperRatings(string shipperId)
		{
			DoShowViewModel<RateShippersViewModel>(new {action = RateShippersViewModel.RateAction.View, shipperId = Convert.ToInt32(shipperId)});
		}

		public void ShowDocument(string documentId)
		{
			// Needs a logged user, so it only works after Init has found one.
			DoShowViewModel<DocumentViewModel>(new {userId = _loggedUser.User.Id, entityId = Convert.ToInt32(documentId)});
		}

		private void DoShowDashboardCommand()
		{
			DoShowViewModel<OverviewViewModel>();
		}

		public void CreateTripFromLoad(string id)
		{
			DoShowViewModel<AddTripViewModel>(new {loadId = id, from = "trips"});
		}

		public void ShowShippers()
		{
			DoShowViewModel<RateShippersViewModel>();
		}

		public void ShowDocuments()
		{
			DoShowViewModel<DocumentListViewModel>();
		}

		public void ShowLogs()
		{
			DoShowViewModel<LogViewModel>();
		}

		public void ShowRecap()
		{
			// Opens the log screen on its recap tab with an empty logDate.
			DoShowViewModel<LogViewModel>(new {logDate = "", tab = "recap"});
		}

		public void ShowAtlas()
		{
			DoShowViewModel<MapScreenViewModel>();
		}

		public void ShowDvir()
		{
			DoShowViewModel<DvirViewModel>();
		}

		public void ShowInspection()
		{
			DoShowViewModel<InspectionStartViewModel>();
		}

		public void ShowServiceCenters()
		{
			// Same map screen as ShowAtlas, but with a fixed filter value.
			DoShowViewModel<MapScreenViewModel>(new {filter = "Goodyear"});
		}

		public void ShowTools()
		{
			DoShowViewModel<IndustryNewsViewModel>();
		}

		public void ShowSupport()
		{
			DoShowViewModel<SupportViewModel>();
		}

		public void ShowAccount()
		{
			DoShowViewModel<UserProfileViewModel>();
		}

		public void TripsList()
		{
			DoShowViewModel<TripListViewModel>();
		}

		public void ShowTripActivity()
		{
			DoShowViewModel<TripActivityViewModel>();
		}

		public void ShowLogSettings()
		{
			DoShowViewModel<LogSettingsViewModel>();
		}

		public void ShowGuestRegistration()
		{
			DoShowViewModel<GuestRegisterViewModel>();
		}
	}
}
