namespace TELLALIX.Mobile.Core
{
    public class Settings
    {
        public const string Url = "https://api.hauler.example/api/v1";

        public const string VersionedUrl = "https://api.hauler.example/api";

        public const string SiteUrl = "https://portal.hauler.example/";

        public const string SupportUrl = "http://support.hauler.example/android";

        public const string IndustryNews = "http://tools.hauler.example/androidtoolsmain/";

        public const string VersionSuffix = "";

        public const string ShipperRatingUrl = "http://portal.hauler.example/shippers2/";

        public const string LoadRadarTrackUrl = "https://loadradar.hauler.example/Loads/Track/";

        public class Features
        {
            public const bool Documents = true;
        }
    }
}
