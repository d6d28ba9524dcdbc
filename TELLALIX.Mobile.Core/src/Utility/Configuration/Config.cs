using System;
using System.Globalization;

namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Application wide configuration.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// How often the geofence watcher checks the current location against the trip stops.
        /// </summary>
        public static TimeSpan AutoCheckinInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Culture used to format and parse dates and numbers sent to the server and shown to the driver.
        /// </summary>
        public static readonly CultureInfo CultureInfo = new CultureInfo("en-US");

        /// <summary>
        /// Addresses the feedback emails are sent to.
        /// </summary>
        public static readonly string[] FeedbackEmails = { "support@fleetlog.example" };

        /// <summary>
        /// Whether errors are reported to the remote crash loggers.
        /// </summary>
        public static readonly bool RemoteLogging = true;
    }
}
