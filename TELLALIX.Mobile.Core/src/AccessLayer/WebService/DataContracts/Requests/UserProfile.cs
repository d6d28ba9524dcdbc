/*
 * Request body carrying a driver's editable profile settings on top of the identity and time zone
 * fields of UserIdentityAndTimeZone, serialized by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class UserProfile : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "FirstName")]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "LastName")]
		public string LastName { get; set; }

		/// <summary>
		/// The password travels under the key Pass, not Password as in the login and registration
		/// requests.
		/// </summary>
		[JsonProperty(PropertyName = "Pass")]
		public string Pass { get; set; }

		[JsonProperty(PropertyName = "TimeZoneName")]
		public string TimeZoneName { get; set; }

		[JsonProperty(PropertyName = "TimeZoneId")]
		public int? TimeZoneId { get; set; }

		[JsonProperty(PropertyName = "AutoChangeStatus")]
		public bool AutoChangeStatus { get; set; }

		[JsonProperty(PropertyName = "DutyCycleRuleId")]
		public int DutyCycleRuleId { get; set; }

		[JsonProperty(PropertyName = "WeekBegin")]
		public string WeekBegin { get; set; }

		/// <summary>
		/// LogsEnabled is nullable, so null can be sent apart from true and false.
		/// </summary>
		[JsonProperty(PropertyName = "LogsEnabled")]
		public bool? LogsEnabled { get; set; }

		[JsonProperty(PropertyName = "VersionCode")]
		public string VersionCode { get; set; }
	}
}
