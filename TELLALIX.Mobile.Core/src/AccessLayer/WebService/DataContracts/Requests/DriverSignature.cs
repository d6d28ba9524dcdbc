/*
 * Request carrying a driver's signature bytes, which Json.NET writes as a base64 string.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class DriverSignature : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "Signature")]
		public byte[] Signature { get; set; }
	}
}
