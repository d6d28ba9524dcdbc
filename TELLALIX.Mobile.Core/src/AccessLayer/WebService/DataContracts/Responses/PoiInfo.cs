/*
 * Response description of a point of interest as embedded in a trip stop: name and postal address,
 * plus two coordinate pairs, one for the address and one for the fence.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class PoiInfo
	{
		[JsonProperty(PropertyName = "Id")]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "Name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "Address1")]
		public string Address1 { get; set; }

		[JsonProperty(PropertyName = "City")]
		public string City { get; set; }

		[JsonProperty(PropertyName = "State")]
		public string State { get; set; }

		[JsonProperty(PropertyName = "PostalCode")]
		public string PostalCode { get; set; }

		[JsonProperty(PropertyName = "Country")]
		public string Country { get; set; }

		/// <summary>
		/// AddressLat and AddressLong are separate from FenceLat and FenceLong; both pairs are
		/// non-nullable and read 0 when absent.
		/// </summary>
		[JsonProperty(PropertyName = "AddressLat")]
		public double AddressLat { get; set; }

		[JsonProperty(PropertyName = "AddressLong")]
		public double AddressLong { get; set; }

		[JsonProperty(PropertyName = "FenceLat")]
		public double FenceLat { get; set; }

		[JsonProperty(PropertyName = "FenceLong")]
		public double FenceLong { get; set; }
	}
}
