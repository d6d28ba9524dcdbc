/*
 * Maps the JSON object whose "tripOrders" key holds a list of trip orders.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripOrderIndexWrapper
	{
		[JsonProperty("tripOrders")]
		[UsedImplicitly]
		public IList<TripOrder> TripOrders { get; set; }
	}
}
