/*
 * Turns any two opposite corners into a southwest and a northeast corner, so callers get the
 * smaller latitude and longitude first whatever order they pass.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// A square of the map, given by two opposite corners.
    /// </summary>
    public class LocationSquare
    {
        readonly Location _southwest;
        readonly Location _northeast;

        public LocationSquare(Location corner, Location oppositeCorner)
        {
            // Latitude and longitude are sorted separately. For example, (40, -70) and (38, -75)
            // give southwest (38, -75) and northeast (40, -70).
            _southwest = new Location { Lat = Math.Min(corner.Lat, oppositeCorner.Lat), Lng = Math.Min(corner.Lng, oppositeCorner.Lng) };
            _northeast = new Location { Lat = Math.Max(corner.Lat, oppositeCorner.Lat), Lng = Math.Max(corner.Lng, oppositeCorner.Lng) };
        }

        public Location Southwest { get { return _southwest; } }

        public Location Northeast { get { return _northeast; } }
    }
}
