namespace TELLALIX.Mobile.Core.Geolocation
{
    using System;

    using TELLALIX.Mobile.Core.Utility.Extensions;

    /// <summary>
    ///   <see cref="EventArgs" /> that holds value information about a changed geolocation error's details.
    /// </summary>
    public class PositionErrorEventArgs : EventArgs
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="PositionErrorEventArgs" /> class.
        /// </summary>
        /// <param name="error">
        ///   An error code indicating the cause of the failure.
        /// </param>
        public PositionErrorEventArgs(GeolocationError error)
        {
            this.Error = error;
        }

        /// <summary>
        ///   Gets the error code indicating the cause of the failure.
        /// </summary>
        public GeolocationError Error { get; private set; }
    }

    /// <summary>
    ///   <see cref="EventArgs" /> that holds value information about position details.
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="PositionEventArgs" /> class.
        /// </summary>
        /// <param name="position">
        ///   A geolocation position
        /// </param>
        public PositionEventArgs(Position position)
        {
            position.ThrowIfNull("position");
            this.Position = position;
        }

        /// <summary>
        ///   Gets a geolocation position.
        /// </summary>
        public Position Position { get; private set; }
    }
}
