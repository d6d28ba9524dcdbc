/*
 * Carries one image URL string read from the JSON "imageUrl" property.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
    [UsedImplicitly]
    public class ImageUrlResponse
    {
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }
    }
}
