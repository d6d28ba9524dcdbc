/*
 * Stores and returns remembered sign-in data for automatic login. GetCredentials takes either
 * developer credentials from LoginConfig or values saved in app configuration under three keys. A
 * login with password and a Facebook user id are kept exclusive, because each setter clears the
 * other. When UseLastLoginCredentials is off, the setters write empty strings instead of the
 * values given.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class AutoLogin : IAutoLogin
    {
        private readonly IAppConfigurationService _configurationService;

        public AutoLogin(IAppConfigurationService configurationService)
        {
            _configurationService = configurationService;
        }

        #region Implementation of IAutoLogin

        public AutoLoginCredentials GetCredentials()
        {
            // With both switches off, automatic login is not offered.
            if (!LoginConfig.UseLastLoginCredentials && !LoginConfig.UseDeveloperAutoLogin)
            {
                return null;
            }

            string login, password;
            string facebookUserId = "";
            // Developer credentials take priority even when both switches are on, and
            // facebookUserId stays empty on this path.
            if (LoginConfig.UseDeveloperAutoLogin)
            {
                login = LoginConfig.DeveloperAutoLoginLogin;
                password = LoginConfig.DeveloperAutoLoginPassword;
            }
            else
            {
                login = _configurationService.GetString("autoLoginLogin", string.Empty);
                password = _configurationService.GetString("autoLoginPassword", string.Empty);
                facebookUserId = _configurationService.GetString("facebookUserid", string.Empty);
            }
            // A saved Facebook id is enough by itself. Without one, both login and password must
            // be non-empty, so login "a" with password "" returns null.
            if (string.IsNullOrWhiteSpace(facebookUserId))
            {
                if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
                {
                    return null;
                }
            }

            var credentials = new AutoLoginCredentials
            {
                Login = login,
                Password = password,
                FacebookUserId = facebookUserId
            };
            return credentials;
        }

        public void ForgetCredentials()
        {
            // SetFacebookUserId clears all three keys again after SetCredentials. "userLogin" is a
            // separate key, set to null here.
            SetCredentials(string.Empty, string.Empty);
            SetFacebookUserId(string.Empty);
            _configurationService.SetString("userLogin", null);
        }

        public void SetCredentials(AutoLoginCredentials autoLoginCredentials)
        {
            // The argument must not be null. Its FacebookUserId is ignored, and the saved one is
            // cleared.
            SetCredentials(autoLoginCredentials.Login, autoLoginCredentials.Password);
        }

        public void SetCredentials(string login, string password)
        {
            // With remembering off, empty values overwrite anything saved earlier.
            if (!LoginConfig.UseLastLoginCredentials)
            {
                login = string.Empty;
                password = string.Empty;
            }
            _configurationService.SetString("autoLoginLogin", login);
            _configurationService.SetString("autoLoginPassword", password);
            // Cleared so GetCredentials does not take the Facebook path using a leftover id.
            _configurationService.SetString("facebookUserid", string.Empty);
        }

        public void SetFacebookUserId(string facebookUserId)
        {
            if (!LoginConfig.UseLastLoginCredentials)
            {
                facebookUserId = string.Empty;
            }
            // Login and password are cleared so only the Facebook id remains as a credential.
            _configurationService.SetString("autoLoginLogin", string.Empty);
            _configurationService.SetString("autoLoginPassword", string.Empty);
            _configurationService.SetString("facebookUserid", facebookUserId);
        }

        #endregion
    }
}
