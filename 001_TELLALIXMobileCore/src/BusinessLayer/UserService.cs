using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Interfaces;
using TELLALIX.Mobile.Core.Settings;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class UserService
    {
        public UserService()
        {
        }
    }
}
