/*
 * Adds an integer TimeZone field to the identity fields sent by every derived request.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class UserIdentityAndTimeZone : UserIdentity
	{
		[JsonProperty(PropertyName = "TimeZone")]
		public int TimeZone { get; set; }
	}
}
