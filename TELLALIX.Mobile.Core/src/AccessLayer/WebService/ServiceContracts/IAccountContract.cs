/*
 * Lists the account calls to the web service: password and Facebook login, registration, profile
 * change, logoff, password reset and finishing a guest sign-up.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.ViewModels;
using FB = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IAccountContract
    {
        DriverLogin Login(LogIn viewModel);

        bool Logoff(UserIdentityAndTimeZone viewModel);

        DriverLogin DriverRegistration(Registration viewModel);

        bool ChangeProfile(UserProfile viewModel);

        DriverLogin FacebookLogin(FacebookLogin viewModel);

        /// <summary>
        /// The nullable result leaves room for a third outcome besides success and failure.
        /// </summary>
        bool? ForgotPassword(string email);

        Nullable<bool> CompleteGuestRegistration(string currentLogin, string password, string newEmail);
    }
}
