/*
 * Request naming one trip order by id, on top of the identity fields inherited from UserIdentity.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class TripOrder : UserIdentity
	{
		[JsonProperty(PropertyName = "TripOrderId")]
		public int TripOrderId { get; set; }
	}
}
