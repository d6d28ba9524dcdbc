/*
 * Builds one row of the place list from a stored place and the driver's position, with its name, a
 * "City, State" or "State" address, a type label from the factory and the distance in miles. The
 * address, name and type are always set. The distance is filled only when a defined position is
 * given and the row is not the "No Search Results" row. When it is left out, DistanceNum stays 0
 * and Distance stays null.
 */
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Factories;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// A place of the map list: its name, address, type icon and distance from the driver.
    /// </summary>
    public class AtlasLocationItemViewModel
    {
        /// <summary>
        /// Meters in one statute mile, used to turn the meter result of the distance helper into
        /// miles.
        /// </summary>
        private const double MetersInMile = 1609.344d;

        public AtlasLocationItemViewModel(AtlasLocation atlasLocation, Location location)
        {
            LocationId = atlasLocation.Id;
            Name = atlasLocation.Name;
            // An empty or null City leaves only the state, so City "" and State "TX" give "TX",
            // while City "Austin" and State "TX" give "Austin, TX".
            Address = string.IsNullOrEmpty(atlasLocation.City)
                ? atlasLocation.State
                : $"{atlasLocation.City}, {atlasLocation.State}";
            LocationType = AtlasLocationTypeFactory.Produce(atlasLocation.Type, atlasLocation.Image);
            if (location == null || !location.IsDefined() || atlasLocation.Name == "No Search Results") // that row is no place
            {
                return;
            }
            // The driver's longitude and latitude go first, then the place's Longtitude and
            // Latitude. The meter result is divided into miles, so 3218.688 m gives 2.0.
            DistanceNum = MathExtensions.CircleRadiusInMeters(location.Lng, location.Lat,
                atlasLocation.Longtitude, atlasLocation.Latitude) / MetersInMile;
            // Formats with one decimal in the configured culture, so 2.04 becomes "2.0 mi".
            Distance = DistanceNum.ToString("0.0 mi", Config.CultureInfo);
        }

        public int LocationId { get; private set; }

        public string Name { get; private set; }

        public string Address { get; private set; }

        public string LocationType { get; private set; }

        public double DistanceNum { get; private set; }

        public string Distance { get; private set; }
    }
}
