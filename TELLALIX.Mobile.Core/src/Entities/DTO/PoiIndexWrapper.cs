/*
 * Matches a JSON object whose "pois" array holds POI items.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    using System.Collections.Generic;

    public class PoiIndexWrapper
    {
        [JsonProperty("pois")]
        public IList<POI> Pois { get; set; }
    }
}
