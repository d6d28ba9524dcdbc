/*
 * Carries a trip order between the app and the server: the people and companies involved, status,
 * pay, mileage, equipment, appointment window and display names. TripStops, Manager and PickUpDate
 * are marked JsonIgnore, so Newtonsoft.Json neither writes nor reads them. PickUpDate is computed
 * from TripStops each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripOrder : EntityDto
	{
		public int? DriverId { get; set; }

		public string CoDriver { get; set; }

		public int? ManagerId { get; set; }

		public int? CompanyId { get; set; }

		public int CreatedBy { get; set; }

		public TripOrderStatus TripStatus { get; set; }

		public int? ThirdPartyCompanyId { get; set; }

		public int? ThirdPartyManagerId { get; set; }

		public string Shipper { get; set; }

		public string Broker { get; set; }

		public string Notes { get; set; }

		public DateTime Created { get; set; }

		public DateTime? Modified { get; set; }

		public int? ModifiedBy { get; set; }

		public string LoadNumber { get; set; }

		public EquipmentTypes? EquipmentTypeId { get; set; }

		public int? TrailerId { get; set; }

		public int? VechicleId { get; set; }

		public decimal? TotalPay { get; set; }

		public decimal? LineHaulPay { get; set; }

		public decimal? FuelSurcharge { get; set; }

		public decimal? OtherPay { get; set; }

		public decimal? EmptyPaidMiles { get; set; }

		public decimal? LoadedPaidMiles { get; set; }

		public decimal? OdometerStart { get; set; }

		public string Commodity { get; set; }

		public DateTime? AppointmentStart { get; set; }

		public DateTime? AppointmentEnd { get; set; }

		public double? TotalWeight { get; set; }

		/// <summary>
		/// Ignored by JSON, so the list is only present when code sets it on the object.
		/// </summary>
		[JsonIgnore]
		public List<TripStop> TripStops { get; set; }

		[JsonIgnore]
		public User Manager { get; set; }

		[JsonIgnore]
		public DateTime? PickUpDate
		{
			get
			{
				// A null or empty stop list gives no pickup date rather than an exception.
				if (TripStops == null || !TripStops.Any())
				{
					return null;
				}
				// Keeps only stops whose StopType equals the Pickup value and takes the earliest
				// Arrival. For example, pickups arriving at 08:00 and 06:30 and a drop stop at
				// 05:00 give 06:30.
				var pickUpDate = TripStops.Where(ts => ts.StopType == (int)TripStopType.Pickup)
				                    .Min(ts => ts.Arrival);
				return pickUpDate;
			}
		}

		public string CompanyName { get; set; }

		public string Origin { get; set; }

		public string Destination { get; set; }

		public string ThirdPartyCompanyName { get; set; }

		public string ThirdPartyManagerName { get; set; }
	}
}
