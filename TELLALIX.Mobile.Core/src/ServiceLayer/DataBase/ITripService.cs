using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface ITripService : IDataBaseService
    {
        List<TripItem> LoadFutureCurrentTripList(int driverId);

        IEnumerable<TripItem> LoadPastTripList(int driverId);

        TripItem LoadTripItem(int tripId);

        /// <summary>
        /// Loads the trip by id.
        /// </summary>
        /// <param name="driverId">Id of the driver.</param>
        /// <param name="tripId">Id of the trip to be loaded.</param>
        /// <returns>Returns trip order if it exists.</returns>
        TripOrder LoadTripById(int driverId, int tripId);

        TripOrder LoadCurTrip(int driverId);

        void LoadSaveNewTrips();

        bool SaveNewTrips(IEnumerable<TripOrder> trips);
    }
}
