/*
 * Holds a list of trip stops read from or written to JSON under the "tripStops" key.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripStopIndexWrapper
	{
		[JsonProperty("tripStops")]
		[UsedImplicitly]
		public IList<TripStop> TripStops { get; set; }
	}
}
