/*
 * Wraps the single image read from a JSON "image" property.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class ImageResponse
	{
		[JsonProperty("image")]
		public Image Image { get; set; }
	}
}
