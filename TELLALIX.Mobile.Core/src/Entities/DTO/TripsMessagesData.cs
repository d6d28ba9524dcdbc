/*
 * Groups trips into past trips, the current trip and future trips.
 */
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripsMessagesData
	{
		public IEnumerable<TripOrder> lastTrips { get; set; }

		public TripOrder currentTrip { get; set; }

		public IEnumerable<TripOrder> futureTrips { get; set; }
	}
}
