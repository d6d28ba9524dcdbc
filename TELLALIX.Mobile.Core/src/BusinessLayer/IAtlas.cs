using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface IAtlas
    {
        event EventHandler ActiveFiltersChanged;

        IEnumerable<MapSearchFilter> ActiveFilters { get; set; }

        // All the filters the app has, regardless of which one is enabled
        IEnumerable<MapSearchFilter> AvailableFilters { get; }

        // Get the atlas locations based on the active filters
        IEnumerable<AtlasLocation> GetAtlasLocations();

        IEnumerable<AtlasLocation> GetAtlasLocations(AtlasFilter atlasFilter);

        IEnumerable<AtlasCity> GetCitiesList(string searchCityText);

        IEnumerable<AtlasTag> GetTagsList(string searchTagText);
    }
}
