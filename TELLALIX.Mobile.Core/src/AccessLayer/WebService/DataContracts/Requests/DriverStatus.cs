/*
 * Request that reports a driver status change with position, note, city and state. Latitude and
 * longitude go under the short keys "lat" and "lng". With default settings, Json.NET writes the
 * enum as its number.
 */
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class DriverStatus : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "DriverStatus")]
		public Entities.Enums.DriverStatus DriverStatusType { get; set; }

		[JsonProperty(PropertyName = "lat")]
		public double Latitude { get; set; }

		[JsonProperty(PropertyName = "lng")]
		public double Longitude { get; set; }

		[JsonProperty(PropertyName = "Note")]
		public string Note { get; set; }

		[JsonProperty(PropertyName = "City")]
		public string City { get; set; }

		[JsonProperty(PropertyName = "State")]
		public string State { get; set; }
	}
}
