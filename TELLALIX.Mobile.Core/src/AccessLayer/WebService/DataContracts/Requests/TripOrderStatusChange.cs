/*
 * Request that reports a new integer status for one trip order together with the position where it
 * changed, plus the inherited UserIdentity fields.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class TripOrderStatusChange : UserIdentity
	{
		[JsonProperty(PropertyName = "TripOrderId")]
		public int TripOrderId { get; set; }

		[JsonProperty(PropertyName = "Status")]
		public int Status { get; set; }

		[JsonProperty(PropertyName = "Latitude")]
		public double Latitude { get; set; }

		[JsonProperty(PropertyName = "Longitude")]
		public double Longitude { get; set; }
	}
}
