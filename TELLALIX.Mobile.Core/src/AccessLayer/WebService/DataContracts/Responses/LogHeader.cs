/*
 * Web-service DTO for a daily log header. With no JsonProperty attributes, Json.NET binds each
 * property by its own name, case-insensitively, so OdemeterStart is filled only from a key spelled
 * that way. Nullable fields such as OdometerEnd, TripId and TimeZoneId stay null when absent.
 * Non-nullable ones such as Id, DriverId, DutyCyclesId, Date and IsSigned default to 0,
 * DateTime.MinValue or false.
 */
using System;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	[UsedImplicitly]
	public class LogHeader
	{
		[UsedImplicitly]
		public int Id { get; set; }

		[UsedImplicitly]
		public Guid? Guid { get; set; }

		[UsedImplicitly]
		public int DriverId { get; set; }

		[UsedImplicitly]
		public string CoDriver { get; set; }

		[UsedImplicitly]
		public int? TripId { get; set; }

		[UsedImplicitly]
		public DateTime Created { get; set; }

		[UsedImplicitly]
		public long OdemeterStart { get; set; }

		[UsedImplicitly]
		public long? OdometerEnd { get; set; }

		[UsedImplicitly]
		public int? VehicleId { get; set; }

		[UsedImplicitly]
		public int? TrailerId { get; set; }

		[UsedImplicitly]
		public string CarrierName { get; set; }

		[UsedImplicitly]
		public string CarrierHQAddress { get; set; }

		[UsedImplicitly]
		public string ShippingNumber { get; set; }

		[UsedImplicitly]
		public string Notes { get; set; }

		[UsedImplicitly]
		public int CreatedBy { get; set; }

		[UsedImplicitly]
		public DateTime? Modified { get; set; }

		[UsedImplicitly]
		public int? ModifiedBy { get; set; }

		[UsedImplicitly]
		public int DutyCyclesId { get; set; }

		[UsedImplicitly]
		public DateTime Date { get; set; }

		[UsedImplicitly]
		public string TrailerNumber { get; set; }

		[UsedImplicitly]
		public string VehicleNumber { get; set; }

		[UsedImplicitly]
		public bool IsSigned { get; set; }

		[UsedImplicitly]
		public string FleetDriverId { get; set; }

		[UsedImplicitly]
		public long? TeamMiles { get; set; }

		[UsedImplicitly]
		public long? DriverMiles { get; set; }

		[UsedImplicitly]
		public int? TimeZoneId { get; set; }
	}
}
