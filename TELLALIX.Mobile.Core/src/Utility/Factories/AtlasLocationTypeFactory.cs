using System;
using System.Linq;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.Utility.Factories
{
    /// <summary>
    /// Produces the location type (one of <see cref="AtlasLocationType"/>) an atlas location is shown as.
    /// </summary>
    public static class AtlasLocationTypeFactory
    {
        /// <summary>
        /// The location type named by the image code (a brand such as Goodyear), else the one named by the type, else the type itself.
        /// </summary>
        public static string Produce(string type, string image)
        {
            var locationTypes = Enum.GetValues(typeof(AtlasLocationType)).Cast<AtlasLocationType>()
                .Select(t => t.GetStringValue())
                .ToArray();

            return locationTypes.FirstOrDefault(t => string.Equals(t, image, StringComparison.OrdinalIgnoreCase))
                   ?? locationTypes.FirstOrDefault(t => string.Equals(t, type, StringComparison.OrdinalIgnoreCase))
                   ?? type;
        }
    }
}
