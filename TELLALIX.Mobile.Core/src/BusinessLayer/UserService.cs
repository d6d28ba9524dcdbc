/*
 * Empty service class with only a parameterless constructor and no behavior.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class UserService
    {
        public UserService()
        {
        }
    }
}
