/*
 * Request body for signing in with login and password plus the device position, serialized by
 * Newtonsoft.Json under the names given in the attributes.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class LogIn
	{
		[JsonProperty(PropertyName = "Login")]
		public string Login { get; set; }

		[JsonProperty(PropertyName = "Password")]
		public string Password { get; set; }

		[JsonProperty(PropertyName = "Latitude")]
		public double Latitude { get; set; }

		[JsonProperty(PropertyName = "Longitude")]
		public double Longitude { get; set; }

		/// <summary>
		/// Accuracy is nullable and can be sent as null, unlike Latitude and Longitude, which fall
		/// back to 0.
		/// </summary>
		[JsonProperty(PropertyName = "Accuracy")]
		public double? Accuracy { get; set; }

		[JsonProperty(PropertyName = "ServiceUrl")]
		public string ServiceUrl { get; set; }

		[JsonProperty(PropertyName = "VersionCode")]
		public string VersionCode { get; set; }
	}
}
