using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Web;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface ICheckinService
    {
        bool DoCheckin(Checkin checkin, User user);
    }
}
