/*
 * Sends a trip status change with user, token and location; the bool reports success.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface IChangeStatusService
    {
        bool SetTripStatus(int userId, int tripId, TripOrderStatus status, string token, Location location);
    }
}
