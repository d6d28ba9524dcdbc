/*
 * Holds credentials for automatic sign-in: login, password and a Facebook user id.
 */
namespace TELLALIX.Mobile.Core.Entities
{
    public class AutoLoginCredentials
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string FacebookUserId { get; set; }
    }
}
