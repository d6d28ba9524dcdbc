/*
 * Trip stop as exchanged with the service. It holds its point of interest and trip ids, numeric
 * type and action codes, order, arrival and departure times, weight, contact details and audit
 * fields. Sequence, arrival and departure may be null.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripStop : EntityDto
	{
		public int PoiId { get; set; }

		public int TripId { get; set; }

		public int StopType { get; set; }

		public int StopAction { get; set; }

		public string Notes { get; set; }

		public int? Sequence { get; set; }

		public DateTime Created { get; set; }

		public int CreatedBy { get; set; }

		public DateTime? Arrival { get; set; }

		public DateTime? Departure { get; set; }

		public POI PointOfInterest { get; set; }

		public UserItem CreatedUser { get; set; }

		public float? StopWeight { get; set; }

		public string ContactName { get; set; }

		public string ContactPhone { get; set; }

		public DateTime? Modified { get; set; }

		public int? ModifiedBy { get; set; }
	}
}
