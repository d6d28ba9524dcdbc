using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// A filter of the map: a feature the locations have, or a kind of place.
    /// </summary>
    public class MapSearchFilter
    {
        public MapSearchFilter()
        {
        }

        public MapSearchFilter(AtlasPlaceFilter atlasPlaceFilter)
        {
            AtlasPlaceFilter = atlasPlaceFilter;
        }

        public string Name { get; set; }

        public string Tag { get; set; }

        public bool IsActive { get; set; }

        public AtlasPlaceFilter AtlasPlaceFilter { get; private set; }
    }
}
