/*
 * Maps the JSON object whose "tripCheckin" key holds one trip check-in.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripCheckinWrapper
	{
		[JsonProperty("tripCheckin")]
		[UsedImplicitly]
		public TripCheckin TripCheckin { get; set; }
	}
}
