/*
 * Request body for creating an account, carrying name, credentials, time zone and device position;
 * Newtonsoft.Json writes each property under the key named in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class Registration
	{
		[JsonProperty(PropertyName = "FirstName")]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "LastName")]
		public string LastName { get; set; }

		[JsonProperty(PropertyName = "Email")]
		public string Email { get; set; }

		[JsonProperty(PropertyName = "Login")]
		public string Login { get; set; }

		[JsonProperty(PropertyName = "Password")]
		public string Password { get; set; }

		/// <summary>
		/// TimeZone is a plain int that always has a value, while TimeZoneId is nullable and may be
		/// sent as null; both travel next to the TimeZoneName text.
		/// </summary>
		[JsonProperty(PropertyName = "TimeZone")]
		public int TimeZone { get; set; }

		[JsonProperty(PropertyName = "TimeZoneName")]
		public string TimeZoneName { get; set; }

		[JsonProperty(PropertyName = "TimeZoneId")]
		public int? TimeZoneId { get; set; }

		[JsonProperty(PropertyName = "VersionCode")]
		public string VersionCode { get; set; }

		[JsonProperty(PropertyName = "ServiceUrl")]
		public string ServiceUrl { get; set; }

		[JsonProperty(PropertyName = "Latitude")]
		public double Latitude { get; set; }

		[JsonProperty(PropertyName = "Longitude")]
		public double Longitude { get; set; }
	}
}
