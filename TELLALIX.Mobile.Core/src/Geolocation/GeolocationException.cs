namespace TELLALIX.Mobile.Core.Geolocation
{
    using System;

    /// <summary>
    ///   The exception that is thrown when an geolocation error occurs.
    /// </summary>
    public class GeolocationException : Exception
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref = "GeolocationException" /> class.
        /// </summary>
        /// <param name = "error">
        ///   The error code.
        /// </param>
        public GeolocationException(GeolocationError error)
            : base("A geolocation error occured: " + error)
        {
            if (!Enum.IsDefined(typeof(GeolocationError), error))
            {
                throw new ArgumentException("error is not a valid GelocationError member", "error");
            }

            this.Error = error;
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref = "GeolocationException" /> class with a specified
        ///   error message and inner exception.
        /// </summary>
        /// <param name = "error">
        ///   The error code.
        /// </param>
        /// <param name = "innerException">
        ///   The exception that is the cause of the current exception.
        /// </param>
        public GeolocationException(GeolocationError error, Exception innerException)
            : base("A geolocation error occured: " + error, innerException)
        {
            if (!Enum.IsDefined(typeof(GeolocationError), error))
            {
                throw new ArgumentException("error is not a valid GelocationError member", "error");
            }

            this.Error = error;
        }

        /// <summary>
        ///   Gets an error code indicating the cause of geolocation failure.
        /// </summary>
        public GeolocationError Error { get; private set; }
    }
}
