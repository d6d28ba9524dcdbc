/*
 * Holds one trip stop read from or written to JSON under the "tripStop" key.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripStopWrapper
	{
		[JsonProperty("tripStop")]
		[UsedImplicitly]
		public TripStop TripStop { get; set; }
	}
}
