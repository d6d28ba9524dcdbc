/*
 * Turns geofence events for the current trip's stops into automatic check-ins. The constructor
 * subscribes to trip changes, user logout and the watcher's enter and exit events. A trip change
 * re-registers the watcher for the new trip, and logout stops it. Each enter or exit becomes an
 * Arrive or Depart check-in sent through the check-in service. OnDispose removes the same four
 * handlers.
 */
using System;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.EventArguments;
using TELLALIX.Mobile.Core.ServiceLayer.Web;

namespace TELLALIX.Mobile.Core.BusinessLayer.Daemons
{
    /// <summary>
    /// Watches the stops of the current trip and checks in on entering a stop's fence (arrived) and on leaving it (departed).
    /// </summary>
    public class AutoCheckinDaemon : BaseDaemon
    {
        private readonly IGeofenceWatcher _geofenceWatcher;
        private readonly ICurrentTrip _currentTrip;
        private readonly ICheckinService _checkinService;
        private readonly ILoggedUser _loggedUser;
        /// <summary>
        /// Taken by concrete type because App registers UserDaemon under its own class.
        /// </summary>
        private readonly UserDaemon _userDaemon;

        public AutoCheckinDaemon(IGeofenceWatcher geofenceWatcher, ICurrentTrip currentTrip, ICheckinService checkinService,
            ILoggedUser loggedUser, UserDaemon userDaemon)
        {
            _geofenceWatcher = geofenceWatcher;
            _currentTrip = currentTrip;
            _checkinService = checkinService;
            _loggedUser = loggedUser;
            _userDaemon = userDaemon;
            _currentTrip.TripChanged += OnTripChanged;
            _userDaemon.UserLoggedOut += OnUserLoggedOut;
            _geofenceWatcher.PoiEntered += OnPoiEntered;
            _geofenceWatcher.PoiExited += OnPoiExited;
        }

        private void OnTripChanged(object sender, EventArgs e)
        {
            // Stopping comes first so the previous trip's stops produce no more events; when the
            // trip is now null, the watcher stays stopped.
            _geofenceWatcher.Stop(true);
            var trip = _currentTrip.Trip;
            if (trip == null)
            {
                return;
            }

            // Register precedes Start so the watcher begins with this trip's id and stops.
            _geofenceWatcher.Register(trip.Id, _currentTrip.TripStops);
            _geofenceWatcher.Start();
        }

        private void OnUserLoggedOut(object sender, EventArgs e)
        {
            _geofenceWatcher.Stop(true);
        }

        private void OnPoiEntered(object sender, PoiEventArgs e)
        {
            Checkin(e, CheckInType.Arrive);
        }

        private void OnPoiExited(object sender, PoiEventArgs e)
        {
            Checkin(e, CheckInType.Depart);
        }

        private void Checkin(PoiEventArgs e, CheckInType checkInType)
        {
            // The logged user is both creator and driver of the check-in, so User must be set
            // whenever an event arrives.
            var user = _loggedUser.User;
            var checkin = new Checkin
            {
                CheckInType = checkInType,
                CreatedBy = user.Id,
                Location = e.Location,
                PoiId = e.PoiId,
                TripId = e.TripId,
                DriverId = user.Id
            };
            _checkinService.DoCheckin(checkin, user);
        }

        protected override void OnDispose()
        {
            _currentTrip.TripChanged -= OnTripChanged;
            _userDaemon.UserLoggedOut -= OnUserLoggedOut;
            _geofenceWatcher.PoiEntered -= OnPoiEntered;
            _geofenceWatcher.PoiExited -= OnPoiExited;
        }
    }
}
