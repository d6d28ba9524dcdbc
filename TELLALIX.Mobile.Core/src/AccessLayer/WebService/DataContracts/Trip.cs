/*
 * Holds a trip order's identifier and its status, mapped to and from JSON under fixed property
 * names.
 */
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts
{
  public class Trip
  {
    [JsonProperty(PropertyName = "Status")]
    public TripOrderStatus Status { get; set; }

    [JsonProperty(PropertyName = "TripOrderId")]
    public int TripOrderId { get; set; }
  }
}
