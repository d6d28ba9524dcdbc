/*
 * Matches a JSON object that holds a single POI under "poi".
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class PoiWrapper
    {
        [JsonProperty("poi")]
        public POI Poi { get; set; }
    }
}
