/*
 * Settable search criteria: a tag, a circle given by RadiusCenter and RadiusMeters, a switch with
 * the map filters to apply, and a cap on returned records.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// What an atlas search looks for.
    /// </summary>
    public class AtlasFilter
    {
        public string Tag { get; set; }

        public Location RadiusCenter { get; set; }

        public double RadiusMeters { get; set; }

        public bool ApplyMapSearchFilters { get; set; }

        public IEnumerable<MapSearchFilter> ActiveFilters { get; set; }

        public int RecordsLimit { get; set; }
    }
}
