/*
 * Maps the JSON object whose "tripOrder" key holds one trip order.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripOrderWrapper
	{
		[JsonProperty("tripOrder")]
		[UsedImplicitly]
		public TripOrder TripOrder { get; set; }
	}
}
