/*
 * Vehicle inspection record. It holds the driver, vehicle and trailer numbers, the date, defects
 * for each, remarks, city and state, plus creation and optional modification audit fields.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class VehicleInspection : EntityDto
	{
		public int DriverId { get; set; }

		public string VehicleNumber { get; set; }

		public string TrailerNumber { get; set; }

		public DateTime Date { get; set; }

		public string VehicleDefects { get; set; }

		public string TrailerDefects { get; set; }

		public string Remarks { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public DateTime Created { get; set; }

		public int CreatedBy { get; set; }

		public DateTime? Modified { get; set; }

		public int? ModifiedBy { get; set; }
	}
}
