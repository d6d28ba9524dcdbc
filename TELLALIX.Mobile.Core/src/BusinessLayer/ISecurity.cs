using System;
using TELLALIX.Mobile.Core.Entities.Enums;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface ISecurity
    {
        event EventHandler LoggedIn;

        event EventHandler LoggedOut;

        bool IsLogged { get; }

        bool SignOut();

        bool? ForgotPassword(string email);

        /// <summary>
        /// Turns the logged guest into a registered user with the email and password given.
        /// </summary>
        /// <returns>true if registered, null if the server refused the email, false on error.</returns>
        bool? CompleteGuestRegistration(string newEmail, string password);

        /// <summary>
        /// Authenticates the user with the username and password provided.
        /// </summary>
        /// <param name="login">Login input by the user.</param>
        /// <param name="password">Password input by the user.</param>
        /// <param name="authenticationType">Authentication type is returned in this value if this method returns true.</param>
        /// <returns>lowNumber>0 if authentication has failed</returns>
        Nullable<int> Authenticate(string login, string password, out AuthenticationType authenticationType);

        Nullable<int> AuthenticateViaFacebook(DTO.FacebookData facebookData, out AuthenticationType authenticationType, out bool justRegistered);
    }
}
