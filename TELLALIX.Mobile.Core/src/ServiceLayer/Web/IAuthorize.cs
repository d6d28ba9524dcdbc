/*
 * Authentication and account contract: the password, Facebook and registration paths each return
 * DriverLogged, and profile changes raise UserProfileChanged.
 */
using System;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface IAuthorize
    {
        event EventHandler UserProfileChanged;

        /// <summary>
        /// bool? gives three outcomes; callers must handle null apart from true and false, as they
        /// must for CompleteGuestRegistration.
        /// </summary>
        bool? ForgotPassword(string email);
        bool LogOff(int id);
        DriverLogged LogIn(string login, string password, int version, Location location);
        DriverLogged LogInFacebook(FacebookData facebookData, int version, Location location);
        bool ChangeProfile(User user);
        DriverLogged Registration(UserRegistrationData userRegistration, int version, Location location);
        bool? CompleteGuestRegistration(string currentLogin, string password, string newEmail);
    }
}
