/*
 * Polls the current location on a timer and raises PoiEntered or PoiExited when the position moves
 * within or beyond 500 of a registered trip stop's point of interest. Register fills a per-trip
 * watchlist, and Start creates the timer. Each tick tests every entry whose trip loads with status
 * InProgress. The watchlist and the set of ids currently inside are touched only under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.EventArguments;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class GeofenceWatcher : IGeofenceWatcher, IDisposable
    {
        /// <summary>
        /// Pairs a trip id with the POI data to test. UnRegisterWithoutLock matches entries on that
        /// trip id.
        /// </summary>
        private readonly List<Tuple<int, ShortPoiData>> _watchlist = new List<Tuple<int, ShortPoiData>>();
        private readonly object _watchlistLock = new object();
        /// <summary>
        /// Ids of POIs the position is inside, used to fire only on crossings. It is keyed by POI
        /// id alone, so a POI shared by two watched trips gives one enter, and Stop leaves it
        /// intact.
        /// </summary>
        private readonly List<int> _idsInGeoFence = new List<int>();
        private readonly ICurrentLocation _currentLocation;
        private readonly ITripService _tripService;
        private readonly ILoggedUser _loggedUser;

        private Timer _timer;

        public event EventHandler<PoiEventArgs> PoiEntered;

        public event EventHandler<PoiEventArgs> PoiExited;

        public GeofenceWatcher(
            ICurrentLocation currentLocation,
            ITripService tripService,
            ILoggedUser loggedUser)
        {
            _loggedUser = loggedUser;
            _tripService = tripService;
            _currentLocation = currentLocation;
        }

        public void Start()
        {
            _timer = ProduceTimer();
        }

        private Timer ProduceTimer()
        {
            return new Timer(TimerCallback, Config.AutoCheckinInterval, true);
        }

        private void TimerCallback()
        {
            OnLocationChanged(_currentLocation.Location);
        }

        private void OnLocationChanged(Location newLocation)
        {
            // Ticks without a defined position change nothing, so the inside state survives a lost
            // fix.
            if (!newLocation.IsDefined())
            {
                return;
            }

            lock (_watchlistLock)
            {
                foreach (var data in _watchlist)
                {
                    var shortPoiData = data.Item2;
                    var pointOfInterestLocation = shortPoiData.Location;
                    // If the POI location is undefined, the distance stays at double.MaxValue. The
                    // stop then counts as outside, and an earlier enter turns into an exit.
                    var dist = double.MaxValue;
                    if (newLocation.IsDefined()
                        && pointOfInterestLocation.IsDefined())
                    {
                        dist = newLocation.Lng.CircleRadiusInMeters(newLocation.Lat, pointOfInterestLocation.Lng, pointOfInterestLocation.Lat);
                    }
                    var id = shortPoiData.PoiId;
                    var tripId = shortPoiData.TripId;
                    // Reloaded for every entry on every tick. If the trip is missing or not
                    // InProgress, its stops fire nothing and keep their inside state.
                    var trip = _tripService.LoadTripById(_loggedUser.User.Id, tripId);

                    if (trip != null && trip.TripStatus == TripOrderStatus.InProgress)
                    {
                        // Example: a distance of 499.9 or exactly 500 enters once, and 500.1 exits
                        // a POI that was inside.
                        if (dist <= 500d)
                        {
                            if (!_idsInGeoFence.Contains(id))
                            {
                                _idsInGeoFence.Add(id);
                                var enteredHandler = PoiEntered;
                                // Handlers run while the lock is held and the watchlist is being
                                // enumerated, so they must not change the watchlist from this
                                // thread.
                                if (enteredHandler != null)
                                    enteredHandler(this, new PoiEventArgs(id, tripId, newLocation));
                            }
                        }
                        else if (_idsInGeoFence.Contains(id))
                        {
                            _idsInGeoFence.Remove(id);
                            var exitedHandler = PoiExited;
                            if (exitedHandler != null)
                                exitedHandler(this, new PoiEventArgs(id, tripId, newLocation));
                        }
                    }
                }
            }
        }

        public void Stop(bool unRegisterAll)
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }

            // With unRegisterAll false the watchlist is kept, so a later Start resumes watching
            // the same stops.
            if (!unRegisterAll) return;

            lock (_watchlistLock)
            {
                _watchlist.Clear();
            }
        }

        public void Register(int tripId, IEnumerable<TripStop> tripStops)
        {
            lock (_watchlistLock)
            {
                // Registering a trip again replaces its earlier entries instead of duplicating
                // them.
                UnRegisterWithoutLock(tripId);
                // Stops whose TripId differs from tripId are dropped. Each kept stop becomes one
                // entry keyed by its TripId, which equals tripId after the filter, and tested
                // against the POI's address coordinates.
                var stopsToWatch =
                    tripStops.Select(tripStop => new {tripStop, poi = tripStop.PointOfInterest})
                        .Select(d => new {d, stopTripId = d.tripStop.TripId})
                        .Select(d => new {d, poiId = d.d.poi.Id})
                        .Select(d => new
                                     {
                                         d,
                                         shortPoiData = new ShortPoiData
                                                        {
                                                            Location = new Location
                                                                       {
                                                                           Lat = d.d.d.poi.AddressLat,
                                                                           Lng = d.d.d.poi.AddressLong
                                                                       },
                                                            PoiId = d.poiId,
                                                            TripId = tripId
                                                        }
                                     })
                        .Where(d => d.d.d.d.tripStop.TripId == tripId)
                        .Select(d => new Tuple<int, ShortPoiData>(d.d.d.stopTripId, d.shortPoiData));
                _watchlist.AddRange(stopsToWatch);
            }
        }

        /// <summary>
        /// Callers must already hold _watchlistLock. The matches are copied with ToList first,
        /// because removing items while Where enumerates _watchlist would throw.
        /// </summary>
        private void UnRegisterWithoutLock(int tripId)
        {
            var tuples = _watchlist.Where(t => t.Item1 == tripId).ToList();
            foreach (var tuple in tuples)
            {
                _watchlist.Remove(tuple);
            }
        }

        public void Dispose()
        {
            Stop(unRegisterAll: true);
            _watchlist.Clear();
        }

        private class ShortPoiData
        {
            public Location Location { get; set; }
            public int PoiId { get; set; }
            public int TripId { get; set; }
        }
    }
}
