/*
 * Holds the most recently assigned location and raises CurrentPositionChanged on every assignment,
 * even when the value is unchanged. The event carries a new Position built from the value's
 * latitude and longitude.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Geolocation;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class CurrentLocation : ICurrentLocation
    {
        public event EventHandler<PositionEventArgs> CurrentPositionChanged;

        Location _location;
        public CurrentLocation()
        {
            // Starts as Location.Undefined, so readers get a defined sentinel before the first
            // assignment.
            _location = Location.Undefined;
        }

        public Location Location
        {
            get { return _location; }
            set
            {
                _location = value;

                if (CurrentPositionChanged != null)
                    CurrentPositionChanged(this,
                                           new PositionEventArgs(
                                               new Position
                                               {
                                                   Lat = value.Lat,
                                                   Lng = value.Lng
                                               }));
            }
        }
    }
}
