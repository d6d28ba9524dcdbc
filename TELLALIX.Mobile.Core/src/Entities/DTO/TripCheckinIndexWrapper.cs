/*
 * Maps the JSON object whose "tripCheckins" key holds a list of trip check-ins.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripCheckinIndexWrapper
	{
		[JsonProperty("tripCheckins")]
		[UsedImplicitly]
		public IList<TripCheckin> TripCheckins { get; set; }
	}
}
