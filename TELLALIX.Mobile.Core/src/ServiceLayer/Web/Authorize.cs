/*
 * Talks to the account web service for login, Facebook login, registration, logoff, password
 * recovery, guest registration completion and profile updates. Each call builds a request object
 * from its arguments and sends it through the account contract. For login, Facebook login and
 * registration, the server's DriverLogin reply goes through one shared converter into a
 * DriverLogged, and that converter also stores the user's signature path in user config. Failure
 * handling differs by method: some log and return false, the sign-in and registration methods
 * throw dedicated exceptions, and ChangeProfile rethrows a wrapped exception.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using LogIn = TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.LogIn;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class Authorize : IAuthorize
    {
        readonly IAccountContract _accountContract;
        private readonly ITimeZoneService _timeZoneService;

        public Authorize(IAccountContract accountContract, ITimeZoneService timeZoneService)
        {
            _accountContract = accountContract;
            _timeZoneService = timeZoneService;
        }

        /// <summary>
        /// Failures are logged and reported as false; otherwise the contract's answer is returned
        /// as is.
        /// </summary>
        public bool? ForgotPassword(string email)
        {
            try
            {
                return _accountContract.ForgotPassword(email);
            }
            catch (Exception e)
            {
                e.Log();
                return false;
            }
        }

        /// <summary>
        /// Same handling as ForgotPassword: the contract's answer on success, and false after
        /// logging any exception.
        /// </summary>
        public bool? CompleteGuestRegistration(string currentLogin, string password, string newEmail)
        {
            try
            {
                return _accountContract.CompleteGuestRegistration(currentLogin, password, newEmail);
            }
            catch (Exception e)
            {
                e.Log();
                return false;
            }
        }

        /// <summary>
        /// Only the driver id is set on the request; any failure is logged and gives false.
        /// </summary>
        public bool LogOff(int id)
        {
            try
            {
                var request = new UserIdentityAndTimeZone
                {
                    DriverId = id
                };
                var result = _accountContract.Logoff(request);
                return result;
            }
            catch (Exception e)
            {
                e.Log();
                return false;
            }
        }

        /// <summary>
        /// Метод позволяет осуществить аутентификацию пользователя, с помощью его введенного логина и пароля
        /// </summary>
        /// <param name="login">Логин пользователя, введенный при аутентификации</param>
        /// <param name="password">Пароль пользователя</param>
        /// <param name="version">Версия мобильного приложения</param>
        /// <param name="location">Геокоординаты расположения  устройства</param>
        public DriverLogged LogIn(string login, string password, int version, Core.Entities.DTO.Location location)
        {
            try
            {
                double latitude;
                double longitude;
                location.GetLatLng(out latitude, out longitude);
                // Accuracy is read null-conditionally, so a null location gives a null accuracy.
                // The version is formatted with the configured culture, so version 57 becomes
                // "57". The service URL is fixed.
                var request = new LogIn
                {
                    Latitude = latitude,
                    Longitude = longitude,
                    Accuracy = location?.Accuracy,
                    Login = login,
                    Password = password,
                    ServiceUrl = "https://api.fleet-service.example/api/v1",
                    VersionCode = version.ToString(Config.CultureInfo)
                };
                var driverLogin = _accountContract.Login(request);
                // The password the user typed is the one stored on the resulting User.
                var driver = ConvertDriverLoginToDriverLogged(driverLogin, password, version);
                return driver;
            }
            catch (HttpStatusResponseNotOkException e)
            {
                e.Log();

                // A non-OK HTTP reply whose message contains the phrase in any letter case means
                // bad credentials and yields null; for example, "Incorrect login or password"
                // matches after upper-casing.
                if (e.Message.ToUpperInvariant().Contains("INCORRECT LOGIN OR PASSWORD"))
                    return null;

                // Other HTTP errors are rethrown unchanged with their original stack, and the
                // general handler below does not catch them.
                throw;
            }
            catch (Exception e)
            {
                e.Log();
                // Every other failure reaches the caller wrapped in ErrorOnAuthorizationException,
                // including a null reply that fails inside the converter.
                throw new ErrorOnAuthorizationException(e);
            }
        }
        
        /// <summary>
        /// Метод позволяет осуществить аутентификацию пользователя, с помощью его данных из Facebook
        /// </summary>
        /// <param name="facebookData">Данные пользователя из Facebook АПИ</param>
        /// <param name="version">Версия мобильного приложения</param>
        /// <param name="location">Геокоординаты расположения  устройства</param>
        public DriverLogged LogInFacebook(FacebookData facebookData, int version, Core.Entities.DTO.Location location)
        {
            try
            {
                double latitude;
                double longitude;
                // Only latitude and longitude are taken from the location here; this request sets
                // no accuracy.
                location.GetLatLng(out latitude, out longitude);
                var request = new FacebookLogin
                {
                    Email = facebookData.Email,
                    FacebookId = facebookData.Id,
                    FirstName = facebookData.First_name,
                    LastName = facebookData.Last_name,
                    Latitude = latitude,
                    Longitude = longitude,
                    ServiceUrl = "https://api.fleet-service.example/api/v1",
                    VersionCode = version.ToString(Config.CultureInfo),
                    FacebookToken = facebookData.FacebookToken
                };
                var driverLogin = _accountContract.FacebookLogin(request);
                // When the server reports a newly created account, a "User signed" analytics event
                // is tracked before the reply is converted.
                if(driverLogin.JustRegistered)
                    MixPanelExtensions.TrackEvent("User signed", null);
                // The password stored on the User comes from the server reply, since the user
                // typed none on this path.
                var driverLogged = ConvertDriverLoginToDriverLogged(driverLogin, driverLogin.Pass, version);
                return driverLogged;
            }
            catch (Exception e)
            {
                e.Log();
                // All failures here, HTTP ones included, are logged and wrapped in
                // ErrorOnAuthorizationException.
                throw new ErrorOnAuthorizationException(e);
            }
        }

        public bool ChangeProfile(User user)
        {
            try
            {
                // The offset comes from the time zone service. The zone name is the user's stored
                // TimeZoneId, and the request's TimeZoneId is whatever TimeZoneLookup returns for
                // that name.
                var timezone = _timeZoneService.GetTimeZoneOffset();
                var userProfile = new UserProfile
                {
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Pass = user.Pass,
                    TimeZone = timezone,
                    TimeZoneName = user.TimeZoneId,
                    TimeZoneId = TimeZoneLookup.GetTimeZone(user.TimeZoneId),
                    AutoChangeStatus = user.AutoChangeStatus,
                    DriverId = user.Id,
                    Token = user.Token,
                    DutyCycleRuleId = user.DutyCycleRuleId,
                    WeekBegin = user.WeekBegin,
                    LogsEnabled = user.LogsEnabled,
                    VersionCode = user.MobAppVersion
                };
                var result = _accountContract.ChangeProfile(userProfile);
                // The event fires once the server call returns, whether its answer is true or
                // false; it does not fire when the call throws.
                UserProfileChanged?.Invoke(this, new EventArgs());
                return result;
            }
            catch (Exception e)
            {
                e.LogWithContext("Exception on change profile");
                // The failure is logged and rethrown as a plain Exception with the same message,
                // so callers such as the sync pass must catch it.
                throw new Exception("Exception on change profile", e);
            }
        }

        public DriverLogged Registration(UserRegistrationData userRegistration, int version,
            Core.Entities.DTO.Location location)
        {
            try
            {
                double latitude;
                double longitude;
                // Registration sends the time zone data supplied with the form and does not query
                // the time zone service.
                location.GetLatLng(out latitude, out longitude);
                var request = new TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.Registration
                {
                    FirstName = userRegistration.FirstName,
                    LastName = userRegistration.LastName,
                    Email = userRegistration.Email,
                    Login = userRegistration.Login,
                    Password = userRegistration.Password,
                    TimeZone = userRegistration.TimeZone,
                    TimeZoneName = userRegistration.TimeZoneName,
                    TimeZoneId = userRegistration.TimeZoneId,
                    VersionCode = version.ToString(Config.CultureInfo),
                    ServiceUrl = "https://api.fleet-service.example/api/v1",
                    Latitude = latitude,
                    Longitude = longitude
                };
                var driverLogin = _accountContract.DriverRegistration(request);
                // No password is kept for a newly registered user; the User gets an empty string.
                var driverLogged = ConvertDriverLoginToDriverLogged(driverLogin, "", version);
                return driverLogged;
            }
            catch (HttpStatusResponseNotOkException e)
            {
                e.Log();
                // The server's HTTP message becomes the text of the wrapped exception, and
                // ErrorOnRegistrationException then copies that text as its own Message.
                var exn = new Exception(e.HttpMessage, e);
                throw new ErrorOnRegistrationException(exn);
            }
            catch (Exception e)
            {
                e.Log();
                // Any other failure keeps its own message in the same way.
                throw new ErrorOnRegistrationException(e);
            }
        }



        /// <summary>
        /// Copies the reply into a new local User, using the given password and app version, and
        /// bundles it with the driver status and message count.
        /// </summary>
        private static DriverLogged ConvertDriverLoginToDriverLogged(TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses.DriverLogin driverLogin, string pass, int version)
        {
            var userId = driverLogin.userId;
            var user = new User
            {
                Id = userId,
                Token = driverLogin.token,
                FirstName = driverLogin.FirstName,
                LastName = driverLogin.LastName,
                Login = driverLogin.Login,
                Pass = pass,
                TimeZoneId = driverLogin.TimeZoneId,
                VersionCode = version,
                AutoChangeStatus = driverLogin.AutoChangeStatus,
                Email = driverLogin.Email,
                DutyCycleRuleId = driverLogin.DutyCycleRuleId,
                RegistrationDate = driverLogin.RegistrationDate,
                LogsEnabled = driverLogin.LogsEnabled,
                JustRegistered = driverLogin.JustRegistered
            };
            // The signature path is saved per user under a key built from the id; for example,
            // user 42 gives "signaturePoints42". This happens on every successful login or
            // registration.
            UserConfig.SetString($"signaturePoints{userId}", driverLogin.SignaturePath);

            var result = new DriverLogged
            {
                User = user,
                DriverStatus = driverLogin.DriverStatus,
                MessageCount = driverLogin.MessageCount
            };
            return result;
        }

        /// <summary>
        /// Raised by ChangeProfile after each server call that returns without throwing.
        /// </summary>
        public event EventHandler UserProfileChanged;
    }
}
