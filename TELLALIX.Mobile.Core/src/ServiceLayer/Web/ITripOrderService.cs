/*
 * Trip queries: one trip by user, trip id and token, this week's trips, the current trip, and a
 * trip's summary and stops.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface ITripOrderService
    {
        TripOrder GetTrip(int userId, int tripId, string token);
        IList<TripOrder> GetTripsForCurrentWeek();

        string GetSummary(int tripId);

        IList<TripStop> GetStopsForTrip(int tripId);

        TripOrder GetCurrentTrip();
    }
}
