using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Configs for the atlas map.
    /// </summary>
    public static class AtlasConfig
    {
        private const double DefaultLatitude = 39.8283;
        private const double DefaultLongitude = -98.5795;

        /// <summary>
        /// Location the map shows while the current location is unknown (the middle of the contiguous United States).
        /// </summary>
        public static Location DefaultLocation
        {
            get { return new Location { Lat = DefaultLatitude, Lng = DefaultLongitude }; }
        }
    }
}
