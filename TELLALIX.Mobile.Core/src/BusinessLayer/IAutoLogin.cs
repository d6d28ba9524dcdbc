/*
 * Stores, reads and clears saved login details for auto login, given as login and password or as a
 * Facebook user id.
 */
using TELLALIX.Mobile.Core.Entities;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    /// <summary>
    /// Handles manageement of optional auto login
    /// </summary>
    public interface IAutoLogin
    {
        AutoLoginCredentials GetCredentials();

        void ForgetCredentials();

        void SetCredentials(AutoLoginCredentials autoLoginCredentials);

        void SetCredentials(string login, string password);

        void SetFacebookUserId(string facebookUserId);
    }
}
