/*
 * Extension helpers over Location that treat the Undefined sentinel, with Lat and Lng both 999, as
 * having no position. IsDefined compares a location against that sentinel. The two GetLatLng
 * overloads turn a null or undefined location into null or zero coordinates. GetLocationSquare
 * builds a bounding box around a defined center.
 */
namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    using TELLALIX.Mobile.Core.Entities;
    using TELLALIX.Mobile.Core.Entities.DTO;

    public static class LocationExtensions
    {
        /// <summary>
        /// Delegates to the nullable overload and substitutes 0 for a missing value, so a null or
        /// undefined location yields 0, 0, the same as a real point at 0, 0.
        /// </summary>
        public static void GetLatLng(this Location location, out double lat, out double lng)
        {
            double? latOut;
            double? lngOut;

            GetLatLng(location, out latOut, out lngOut);

            lat = latOut.HasValue ? latOut.Value : 0;
            lng = lngOut.HasValue ? lngOut.Value : 0;
        }

        public static void GetLatLng(this Location location, out double? lat, out double? lng)
        {
            // The null test comes first and short-circuits, so IsDefined is only reached with a
            // non-null location.
            if (location != null && location.IsDefined())
            {
                lat = location.Lat;
                lng = location.Lng;
            }
            else
            {
                lat = null;
                lng = null;
            }
        }

        /// <summary>
        /// Determines whether location is defined (not all coordinates are 999).
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>
        ///   <c>true</c> if the specified location is defined; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDefined(this Location location)
        {
            location.ThrowIfNull("location");

            if (location == null)
            {
                return false;
            }

            // Equals compares only Lat and Lng exactly, so 999/999 with any timestamp counts as
            // undefined, while 999/0 counts as defined.
            var undefined = location.Equals(Location.Undefined);

            return !undefined;
        }

        /// <summary>
        /// Gets the location square with side = 2 * radius.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <returns>
        /// The location with 4 coordinates of square.
        /// </returns>
        public static LocationSquare GetLocationSquare(this Location center, double radius)
        {
            center.ThrowIfNull("center");

            if (!IsDefined(center))
            {
                throw new System.ArgumentException("center is not defined");
            }

            // Bearings of 0, 90, 180 and 270 degrees project the radius north, east, south and
            // west of the center.
            Location north = MathExtensions.CalculateDerivedPosition(center, radius, 0.0d);
            Location east = MathExtensions.CalculateDerivedPosition(center, radius, 90.0d);
            Location south = MathExtensions.CalculateDerivedPosition(center, radius, 180.0d);
            Location west = MathExtensions.CalculateDerivedPosition(center, radius, 270.0d);

            // Each corner takes its latitude from one projected point and its longitude from
            // another.
            var topRight = new Location { Lat = north.Lat, Lng = east.Lng };
            var bottomLeft = new Location { Lat = south.Lat, Lng = west.Lng };

            var locationSquare = new LocationSquare(topRight, bottomLeft);

            return locationSquare;
        }
    }
}
