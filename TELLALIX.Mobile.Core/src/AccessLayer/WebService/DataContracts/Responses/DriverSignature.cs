/*
 * Response pairing two integer values under the keys Header and Signature.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class DriverSignature
	{
		[JsonProperty(PropertyName = "Header")]
		public int Header { get; set; }

		[JsonProperty(PropertyName = "Signature")]
		public int Signature { get; set; }
	}
}
