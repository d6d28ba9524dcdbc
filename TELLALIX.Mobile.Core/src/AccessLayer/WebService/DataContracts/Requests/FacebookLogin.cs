/*
 * Request body for signing in with a Facebook identity, serialized by Newtonsoft.Json; each
 * JsonProperty name equals its property name, so a C# rename keeps the wire key only while the
 * attribute stays.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class FacebookLogin
	{
		[JsonProperty(PropertyName = "Email")]
		public string Email { get; set; }

		[JsonProperty(PropertyName = "FacebookId")]
		public string FacebookId { get; set; }

		[JsonProperty(PropertyName = "FirstName")]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "LastName")]
		public string LastName { get; set; }

		/// <summary>
		/// Latitude and Longitude are non-nullable doubles, so an unset position is sent as 0.
		/// </summary>
		[JsonProperty(PropertyName = "Latitude")]
		public double Latitude { get; set; }

		[JsonProperty(PropertyName = "Longitude")]
		public double Longitude { get; set; }

		[JsonProperty(PropertyName = "ServiceUrl")]
		public string ServiceUrl { get; set; }

		[JsonProperty(PropertyName = "VersionCode")]
		public string VersionCode { get; set; }

		[JsonProperty(PropertyName = "FacebookToken")]
		public string FacebookToken { get; set; }
	}
}
