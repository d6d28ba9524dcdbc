/*
 * Sends one check-in for a user and reports success as a bool.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface ICheckinService
    {
        bool DoCheckin(Checkin checkin, User user);
    }
}
