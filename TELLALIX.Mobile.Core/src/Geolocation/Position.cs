namespace TELLALIX.Mobile.Core.Geolocation
{
    using System;

    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.Utility.Extensions;

    /// <summary>
    ///   Geolocator Position.
    /// </summary>
    public class Position : Location
    {
        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class.
        /// </summary>
        public Position()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        public Position(Position position)
        {
            position.ThrowIfNull("position");

            this.Timestamp = position.Timestamp;
            this.Lat = position.Lat;
            this.Lng = position.Lng;
            this.Altitude = position.Altitude;
            this.AltitudeAccuracy = position.AltitudeAccuracy;
            this.Accuracy = position.Accuracy;
            this.Heading = position.Heading;
            this.Speed = position.Speed;
        }
        #endregion

        #region Public Properties
        /// <summary>
        ///   Gets the timestamp of the locational information.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        ///   Gets the altitude expressed in meters.
        /// </summary>
        public double? Altitude { get; set; }

        /// <summary>
        ///   Gets the accuracy of the latitude and longitude.
        /// </summary>
        /// <remarks>
        ///   On Windows Phone this value estimates accuracy in meters.
        /// </remarks>
        public double? Accuracy { get; set; }

        /// <summary>
        ///   Gets the accuracy of the altitude expressed in meters.
        /// </summary>
        /// <remarks>
        ///   On Android and Windows Phone, this value is always null.
        /// </remarks>
        public double? AltitudeAccuracy { get; set; }

        /// <summary>
        ///   Gets the heading.
        /// </summary>
        public double? Heading { get; set; }

        /// <summary>
        ///   Gets the speed expressed in meters/second.
        /// </summary>
        public double? Speed { get; set; }
        #endregion
    }
}
