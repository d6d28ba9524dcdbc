/*
 * Response shape of one trip order as the server sends it: links to driver, manager and company,
 * third party details, shipper and broker, load and equipment data, origin and destination, and
 * its stops. Newtonsoft.Json fills each property from the key in its JsonProperty attribute; the
 * nested Manager uses the User contract and each stop is a TripStop response carrying its own
 * PoiInfo.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class TripOrder
	{
		[JsonProperty(PropertyName = "Id")]
		public int Id { get; set; }

		/// <summary>
		/// Apart from Id and CreatedBy, every id here is nullable, so a missing link reads null
		/// rather than 0.
		/// </summary>
		[JsonProperty(PropertyName = "DriverId")]
		public int? DriverId { get; set; }

		[JsonProperty(PropertyName = "CoDriver")]
		public string CoDriver { get; set; }

		[JsonProperty(PropertyName = "ManagerId")]
		public int? ManagerId { get; set; }

		/// <summary>
		/// Manager holds the User contract next to the bare ManagerId.
		/// </summary>
		[JsonProperty(PropertyName = "Manager")]
		public User Manager { get; set; }

		[JsonProperty(PropertyName = "CompanyId")]
		public int? CompanyId { get; set; }

		[JsonProperty(PropertyName = "CompanyName")]
		public string CompanyName { get; set; }

		[JsonProperty(PropertyName = "Created")]
		public DateTime Created { get; set; }

		[JsonProperty(PropertyName = "CreatedBy")]
		public int CreatedBy { get; set; }

		[JsonProperty(PropertyName = "Modified")]
		public DateTime? Modified { get; set; }

		[JsonProperty(PropertyName = "ModifiedBy")]
		public int? ModifiedBy { get; set; }

		[JsonProperty(PropertyName = "TripStatus")]
		public TripOrderStatus TripStatus { get; set; }

		[JsonProperty(PropertyName = "ThirdPartyCompanyId")]
		public int? ThirdPartyCompanyId { get; set; }

		[JsonProperty(PropertyName = "ThirdPartyCompany")]
		public string ThirdPartyCompany { get; set; }

		[JsonProperty(PropertyName = "ThirdPartyManagerId")]
		public int? ThirdPartyManagerId { get; set; }

		[JsonProperty(PropertyName = "ThirdPartyManager")]
		public string ThirdPartyManager { get; set; }

		[JsonProperty(PropertyName = "Shipper")]
		public string Shipper { get; set; }

		[JsonProperty(PropertyName = "Broker")]
		public string Broker { get; set; }

		[JsonProperty(PropertyName = "Notes")]
		public string Notes { get; set; }

		[JsonProperty(PropertyName = "LoadNumber")]
		public string LoadNumber { get; set; }

		/// <summary>
		/// EquipmentTypeId is typed as the nullable EquipmentTypes enum, so the id arrives as an
		/// enum value or null.
		/// </summary>
		[JsonProperty(PropertyName = "EquipmentTypeId")]
		public EquipmentTypes? EquipmentTypeId { get; set; }

		[JsonProperty(PropertyName = "TrailerId")]
		public int? TrailerId { get; set; }

		[JsonProperty(PropertyName = "VehicleId")]
		public int? VehicleId { get; set; }

		[JsonProperty(PropertyName = "Origin")]
		public string Origin { get; set; }

		[JsonProperty(PropertyName = "Destination")]
		public string Destination { get; set; }

		/// <summary>
		/// OdometerStart is a nullable decimal, while TotalWeight is kept as text.
		/// </summary>
		[JsonProperty(PropertyName = "OdometerStart")]
		public decimal? OdometerStart { get; set; }

		[JsonProperty(PropertyName = "TotalWeight")]
		public string TotalWeight { get; set; }

		/// <summary>
		/// TripStops is null, not empty, when the key is missing from the JSON.
		/// </summary>
		[JsonProperty(PropertyName = "TripStops")]
		public List<TripStop> TripStops { get; set; }
	}
}
