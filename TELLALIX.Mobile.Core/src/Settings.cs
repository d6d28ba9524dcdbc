/*
 * Holds app-wide configuration as static properties with built-in defaults: web service and site
 * addresses, plus the local database file names. Because these properties are settable, other code
 * can replace a default at run time, and every later reader sees the new value.
 */
namespace TELLALIX.Mobile.Core
{
    public class Settings
    {
        public static string Url { get; set; } = "https://api.hauler.example/api/v1";

        public static string VersionedUrl { get; set; } = "https://api.hauler.example/api";

        public static string SiteUrl { get; set; } = "https://portal.hauler.example/";

        public static string SupportUrl { get; set; } = "http://support.hauler.example/android";

        public static string IndustryNews { get; set; } = "http://tools.hauler.example/androidtoolsmain/";

        public const string VersionSuffix = "";

        public static string ShipperRatingUrl { get; set; } = "http://portal.hauler.example/shippers2/";

        public static string LoadRadarTrackUrl { get; set; } = "https://loadradar.hauler.example/Loads/Track/";

        public static string WeatherUrl { get; set; } = "http://m.weather.com/weather/tomorrow";

        public static string DatabasePath { get; set; } = "tellalix.db3";

        public static string AtlasDatabasePath { get; set; } = "atlas.db3";

        /// <summary>
        /// Feature switches are constants, so their values are fixed at compile time and changing
        /// one needs a rebuild.
        /// </summary>
        public class Features
        {
            public const bool Documents = true;
        }
    }
}
