/*
 * Reports a trip order status change to the trip order web service and returns the server's
 * answer.
 */
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class ChangeStatusService : IChangeStatusService
    {
        private readonly ITripOrderContract _tripOrderContract;

        public ChangeStatusService(ITripOrderContract tripOrderContract)
        {
            _tripOrderContract = tripOrderContract;
        }

        public bool SetTripStatus(int driverId, int tripOrderId, TripOrderStatus status, string token, Location location)
        {
            double latitude;
            double longitude;
            location.GetLatLng(out latitude, out longitude);
            // The status enum is sent as its integer value, along with the driver id, trip order
            // id, token and coordinates.
            var request = new TripOrderStatusChange
            {
                DriverId = driverId,
                Latitude = latitude,
                Longitude = longitude,
                Status = (int) status,
                Token = token,
                TripOrderId = tripOrderId
            };
            // There is no exception handling here, so contract failures reach the caller.
            var result = _tripOrderContract.ChangeStatus(request);
            return result;
        }
    }
}
