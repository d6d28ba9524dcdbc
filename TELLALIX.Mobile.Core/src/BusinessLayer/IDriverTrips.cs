using System.Threading.Tasks;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    using DTO = TELLALIX.Mobile.Core.Entities.DTO;

    public interface IDriverTrips
    {
        /// <summary>
        /// Gets the trips asynchronous. Check webservice then Local if not connected.
        /// </summary>
        /// <returns>Task with Trips as result</returns>
        Task<Trips> GetTripsAsync();

        Task<DTO.TripOrder> GetTripDetails(int tripId);

        void ChangeTripStatus(int tripId, TripOrderStatus tripOrderStatus);

        void SetTripAsCurrent(DTO.TripOrder tripOrder);    

        Trips GetLocalTrips();

        /// <summary>
        /// Determines whether the trip has already been checked in.
        /// </summary>
        /// <param name="tripId">Trip Id to validate.</param>
        /// <param name="poiId">Poi Id to validate.</param>
        /// <returns>True if the trip's points of interest has been checked in -- otherwise, false.</returns>
        bool HasCheckedIn(int tripId, int poiId);
    }
}
