/*
 * Wraps the single document read from a JSON "document" property.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class DocumentResponse
	{
		[JsonProperty("document")]
		public Document Document { get; set; }
	}
}
