// Stand-in for the Android app's location provider (ILocationService, and the source that keeps ICurrentLocation
// up to date): the device's position is a setting; it is handed to ICurrentLocation at the start, on each request and
// each time the device moves.
namespace Stubs.Platform
{
    using System;

    using TELLALIX.Mobile.Core.BusinessLayer;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class LocationService : ILocationService
    {
        private readonly ICurrentLocation _currentLocation;
        private double _latitude;
        private double _longitude;

        /// <param name="currentLocation">The app's current location, fed by this service.</param>
        /// <param name="latitude">The device's latitude.</param>
        /// <param name="longitude">The device's longitude.</param>
        public LocationService(ICurrentLocation currentLocation, double latitude, double longitude)
        {
            _currentLocation = currentLocation;
            _latitude = latitude;
            _longitude = longitude;
            Feed();
        }

        public event EventHandler LocationUpdated;

        public void GetBestLocationImmediate()
        {
            Feed();
            LocationUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The device moves: the new position is handed on as the provider hands on a fix.</summary>
        public void MoveTo(double latitude, double longitude)
        {
            _latitude = latitude;
            _longitude = longitude;
            GetBestLocationImmediate();
        }

        private void Feed()
        {
            _currentLocation.Location = new Location
            {
                Lat = _latitude,
                Lng = _longitude,
                TimeStamp = DateTime.UtcNow,
                Provider = "setting"
            };
        }
    }
}
