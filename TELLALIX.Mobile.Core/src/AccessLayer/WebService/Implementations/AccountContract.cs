/*
 * Sends account requests to the web service: sign-in, sign-out, registration, social sign-in,
 * profile changes, password recovery and finishing a guest registration. Most methods post their
 * request model to a path under Settings.Url through the ServiceBase helpers and return the result
 * as is. The last two build the HTTP body themselves and call RestApi directly.
 */
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class AccountContract : ServiceBase, IAccountContract
	{
		public AccountContract(IRestApi restApi) : base(restApi){}

		#region IAccountContract implementation

		public DriverLogin Login(LogIn logIn)
		{
			// No token is passed here or in the other sign-in and registration calls because no
			// session exists yet, while Logoff and ChangeProfile send the token carried by their
			// model.
			var results = Post<DriverLogin>($"{Settings.Url}/account/login", null, logIn);
			return results;
		}

		public bool Logoff(UserIdentityAndTimeZone viewModel)
		{
			var results = PostReturnIsSuccess($"{Settings.Url}/account/logoff", viewModel.Token, viewModel);
			return results;
		}

		public DriverLogin DriverRegistration(Registration registration)
		{
			var results = Post<DriverLogin>($"{Settings.Url}/account/DriverRegistration", null, registration);
			return results;
		}

		public bool ChangeProfile(UserProfile viewModel)
		{
			var results = PostReturnIsSuccess($"{Settings.Url}/account/ChangeProfile", viewModel.Token, viewModel);
			return results;
		}

		public DriverLogin FacebookLogin(FacebookLogin facebookLogin)
		{
			var results = Post<DriverLogin>($"{Settings.Url}/account/FacebookLogin", null, facebookLogin);
			return results;
		}

		public bool? ForgotPassword(string email)
		{
			// The body is the bare email wrapped in double quotes, so the server gets a single
			// JSON string rather than an object.
			var content = new StringContent(string.Format("\"{0}\"", email), Encoding.UTF8, "application/json");
			var results = RestApi.PostReturnIsSuccessOrUndefined($"{Settings.Url}/account/forgotPassword", null, content);
			return results;
		}

		public bool? CompleteGuestRegistration(string currentLogin, string password, string newEmail)
		{
		    // Newtonsoft keeps these member names, so the JSON has currentLogin, password and
		    // newLogin keys, with the new email sent as newLogin.
		    var request = new
		    {
                currentLogin,
                password,
                newLogin = newEmail
            };
            var json = JsonConvert.SerializeObject(request);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
		    var results = RestApi.PostReturnIsSuccessOrUndefined($"{Settings.Url}/account/CompleteGuestRegistration", null, content);
		    return results;
		}
		#endregion
	}
}
