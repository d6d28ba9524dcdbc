/*
 * Gathers a driver's trips and trip details for the logged-in user through the trip service, and
 * contacts the server only when a connection is available. A trip status change is sent to the
 * server when online and is then always recorded in the local trip record, which is flagged for
 * later sync when the send did not happen or failed. Check-in history is read straight from the
 * local check-in table. The current trip lives in the injected current-trip holder, which a
 * completed status resets.
 */
using System.Linq;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
	public class DriverTrips : IDriverTrips
	{
		private readonly ITripService _tripService;
		private readonly ILoggedUser _loggedUser;
		private readonly IToolService _toolService;
		private readonly ITripOrderService _tripOrderService;
		private readonly ICurrentLocation _currentLocation;
		private readonly ITripDataAccess _tripDataAccess;
		private readonly ICurrentTrip _currentTrip;
		private readonly IChangeStatusService _changeStatusService;
		private readonly ITripCheckinDataAccess _tripCheckinDataAccess;
		private readonly ITripStopDataAccess _tripStopDataAccess;

		public DriverTrips(
			ITripService tripService,
			ILoggedUser loggedUser,
			IToolService toolService,
			ITripOrderService tripOrderService,
			ICurrentLocation currentLocation,
			ITripDataAccess tripDataAccess,
			ICurrentTrip currentTrip,
			IChangeStatusService changeStatusService,
			ITripCheckinDataAccess tripCheckinDataAccess,
			ITripStopDataAccess tripStopDataAccess)
		{
			_tripService = tripService;
			_loggedUser = loggedUser;
			_toolService = toolService;
			_tripOrderService = tripOrderService;
			_currentLocation = currentLocation;
			_tripDataAccess = tripDataAccess;
			_currentTrip = currentTrip;
			_changeStatusService = changeStatusService;
			_tripCheckinDataAccess = tripCheckinDataAccess;
			_tripStopDataAccess = tripStopDataAccess;
		}

		/// <summary>
		/// When online, LoadSaveNewTrips runs before the lists are read; offline it is skipped, and
		/// the same two lists are read either way.
		/// </summary>
		public async Task<Trips> GetTripsAsync()
		{
			Trips trips = new Trips ();

			bool isInternetAvailable = await  _toolService.IsInternetAvailableAsync ();
			var user = _loggedUser.User;
			var userId = user.Id;
			if (isInternetAvailable)
			{
				_tripService.LoadSaveNewTrips ();
			}

			var futureTrips = _tripService.LoadFutureCurrentTripList(userId);
			var completedTrips = _tripService.LoadPastTripList (userId);

			trips.ActiveTrips = futureTrips;
			trips.CompletedTrips = completedTrips;

			return trips;
		}

		/// <summary>
		/// Returns the same two lists as GetTripsAsync but never checks connectivity or calls
		/// LoadSaveNewTrips.
		/// </summary>
		public Trips GetLocalTrips()
		{
			Trips trips = new Trips ();

			var user = _loggedUser.User;
			var userId = user.Id;


			var futureTrips = _tripService.LoadFutureCurrentTripList(userId);
			var completedTrips = _tripService.LoadPastTripList (userId);

			trips.ActiveTrips = futureTrips;
			trips.CompletedTrips = completedTrips;

			return trips;
		}

		/// <summary>
		/// Determines whether a driver has previously checked in to a stop.
		/// </summary>
		public bool HasCheckedIn(int tripId, int poiId)
		{
			var checkins = _tripCheckinDataAccess
				.SelectWhere(checkin => checkin.TripId == tripId && checkin.PoiId == poiId)
				.ToList();

			// True only when this trip and stop have at least one CheckedIn record and also at
			// least one CheckedInManual record; no records, or records of only one of the two
			// types, give false.
			return checkins.Any(x => x.CheckInType == (int) CheckInStatus.CheckedIn) && checkins.Any(x => x.CheckInType == (int) CheckInStatus.CheckedInManual);
		}

		/// <summary>
		/// Returns the trip from LoadTripById when it is found; otherwise fetches it from the order
		/// service with the user's token and passes it to SaveNewTrips before returning it.
		/// </summary>
		public async Task<TripOrder> GetTripDetails(int tripId)
		{
			var user = _loggedUser.User;
			var userId = user.Id;

			var trip = _tripService.LoadTripById(userId, tripId);

			if (trip != null)
			{
				return trip;
			}

			bool internetAvailable = await TELLALIX.Mobile.Core.Utility.Extensions.ToolsExtensions.IsInternetConnectionAvailableAsync();

			// With no local copy and no connection, the caller gets
			// InternetConnectionUnavailableException instead of a null trip.
			if (!internetAvailable)
			{
				throw new InternetConnectionUnavailableException();
			}

			var tripOrder = _tripOrderService.GetTrip(userId, tripId, user.Token);
			_tripService.SaveNewTrips(new []{tripOrder});

			return tripOrder;
		}

		/// <summary>
		/// Changes the trip status.
		/// </summary>
		/// <param name="tripId">The trip identifier.</param>
		/// <param name="tripOrderStatus">The trip status to change.</param>
		public void ChangeTripStatus(int tripId, TripOrderStatus tripOrderStatus)
		{
			// Stays true unless the server call completes, so every path other than success leaves
			// the stored trip marked for sync.
			var needSync = true;

			try
			{
				bool internetAvailable = _toolService.IsInternetAvailable();

				if (!internetAvailable)
				{
					// The early return still runs the finally block, so offline the new status is
					// saved locally with NeedSync true.
					return;
				}

				var location = _currentLocation.Location;

				var user = _loggedUser.User;
				_changeStatusService.SetTripStatus(user.Id, tripId, tripOrderStatus, user.Token, location);

				if (tripOrderStatus == TripOrderStatus.Completed)
				{
					// The current trip is cleared only after the server call for a completed
					// status has returned without error.
					_currentTrip.Reset();
				}

				needSync = false;
			}
			catch (Exception)
			{
				// On failure the requested status is replaced with the one already stored, so the
				// finally block keeps the old status, marked for sync, instead of applying the new
				// one, and the exception still propagates.
				var trip = _tripDataAccess.Select(tripId);
				tripOrderStatus = trip.TripStatus;
				throw;
			}
			finally
			{
				var trip = _tripDataAccess.Select(tripId);

				// Unassigning deletes the trip's stops and then the trip itself from local storage
				// instead of updating it, whether or not the server was reached.
				if (tripOrderStatus == TripOrderStatus.UnAssigned)
				{
					var stops = _tripStopDataAccess
						.SelectWhere(x => x.TripId == tripId);

					_tripStopDataAccess.DeleteAllById(stops.Select(x => x.Id), false);
					_tripDataAccess.Delete(trip, false);
				}
				else
				{
					trip.TripStatus = tripOrderStatus;
					trip.NeedSync = needSync;
					_tripDataAccess.Update(trip);
				}
			}
		}

		public void SetTripAsCurrent(TripOrder tripOrder)
		{
			_currentTrip.SetTrip(tripOrder);
		}

	}
}
