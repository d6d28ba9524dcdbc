namespace TELLALIX.Mobile.Core.Entities.DTO
{
    using System;

    /// <summary>
    /// Provides location data.
    /// </summary>
    public class Location
    {
        private const double UndefinedLat = 999;
        private const double UndefinedLng = 999;

        public static readonly Location Undefined = new Location { Lat = UndefinedLat, Lng = UndefinedLng };

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class.
        /// </summary>
        public Location()
        {
            this.Lat = 0;
            this.Lng = 0;
        }

        /// <summary>
        /// Gets the lat.
        /// </summary>
        public double Lat { get; set; }

        /// <summary>
        /// Gets the lng.
        /// </summary>
        public double Lng { get; set; }

        public DateTime TimeStamp { get; set; }

        public float Accuracy { get; set; }

        public string Provider { get; set; }

        public override bool Equals(object obj)
        {
            var location = obj as Location;
            return location != null && this.Equals(location);
        }

        private bool Equals(Location other)
        {
            return this.Lat.Equals(other.Lat) && this.Lng.Equals(other.Lng);
        }

        public override int GetHashCode()
        {
            return (this.Lat.GetHashCode() * 397) ^ this.Lng.GetHashCode();
        }

    }
}
