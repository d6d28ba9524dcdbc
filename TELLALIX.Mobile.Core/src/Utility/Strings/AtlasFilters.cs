/*
 * Map filter names: section tags and the filter names marked mandatory.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class AtlasFilters
    {
        /// <summary>
        /// Tags for section kinds: feature filters, place filters and dividers between them.
        /// </summary>
        public static class FilterTags
        {
            public const string FeaturesTag = "Features";
            public const string PlacesTag = "Places";
            public const string DividerTag = "Divider";
        }

        /// <summary>
        /// Seven mandatory filter names, stored as display text with spaces and capitals.
        /// </summary>
        public static class MandatoryFilterNames
        {
            public const string FuelLanes = "Fuel Lanes";
            public const string Parking = "Parking";
            public const string Scales = "Scales";
            public const string ServiceBays = "Service Bays";
            public const string Showers = "Showers";
            public const string TruckWash = "Truck Wash";
            public const string BulkDef = "Bulk DEF";
        }
    }
}
