/*
 * Request body describing a driver's daily log header. It covers driver and co-driver, trip,
 * vehicle and trailer, odometer readings, carrier details, duty cycle and whether the log is
 * signed, plus inherited identity and time zone. Optional ids and readings are nullable.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{


	public class DriverLogHeader : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "Id")]
		public int Id { get; set; }

		/// <summary>
		/// User here is whatever type that name resolves to in the Requests namespace.
		/// </summary>
		[JsonProperty(PropertyName = "Driver")]
		public User Driver { get; set; }

		[JsonProperty(PropertyName = "CoDriver")]
		public string CoDriver { get; set; }

		[JsonProperty(PropertyName = "TripId")]
		public int? TripId { get; set; }

		/// <summary>
		/// Only the date is sent, as MM/dd/yyyy, so any time part is lost on the wire.
		/// </summary>
		[JsonProperty(PropertyName = "Date")]
		[JsonConverter(typeof(CustomDateTimeConverter))]
		public DateTime Date { get; set; }

		/// <summary>
		/// The JSON key is exactly "OdemeterStart", which differs from the property name. Changing
		/// the key changes the server contract.
		/// </summary>
		[JsonProperty(PropertyName = "OdemeterStart")]
		public long OdometerStart { get; set; }

		[JsonProperty(PropertyName = "OdometerEnd")]
		public long? OdometerEnd { get; set; }

		[JsonProperty(PropertyName = "VehicleId")]
		public int? VehicleId { get; set; }

		[JsonProperty(PropertyName = "Vehicle")]
		public string Vehicle { get; set; }

		[JsonProperty(PropertyName = "TrailerId")]
		public int? TrailerId { get; set; }

		[JsonProperty(PropertyName = "Trailer")]
		public string Trailer { get; set; }

		[JsonProperty(PropertyName = "CarrierName")]
		public string CarrierName { get; set; }

		/// <summary>
		/// The wire key keeps the upper-case "HQ" even though the property is CarrierHqAddress.
		/// </summary>
		[JsonProperty(PropertyName = "CarrierHQAddress")]
		public string CarrierHqAddress { get; set; }

		[JsonProperty(PropertyName = "ShippingNumber")]
		public string ShippingNumber { get; set; }

		[JsonProperty(PropertyName = "Notes")]
		public string Notes { get; set; }

		[JsonProperty(PropertyName = "DutyCyclesId")]
		public int DutyCyclesId { get; set; }

		[JsonProperty(PropertyName = "DutyCycles")]
		public string DutyCycles { get; set; }

		[JsonProperty(PropertyName = "TrailerNumber")]
		public string TrailerNumber { get; set; }

		[JsonProperty(PropertyName = "VehicleNumber")]
		public string VehicleNumber { get; set; }

		[JsonProperty(PropertyName = "SignLog")]
		public bool SignLog { get; set; }

		[JsonProperty(PropertyName = "FleetDriverId")]
		public string FleetDriverId { get; set; }

		[JsonProperty(PropertyName = "TeamMiles")]
		public long? TeamMiles { get; set; }
	}

}
