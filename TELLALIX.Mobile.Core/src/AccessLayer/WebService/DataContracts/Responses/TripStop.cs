/*
 * Response shape of one stop on a trip order: trip and point of interest ids, stop type and
 * action, sequence, timing, weight, contact and audit fields, with the point of interest embedded
 * as PoiInfo.
 */
using System;
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class TripStop
	{
		[JsonProperty(PropertyName = "Id")]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "TripId")]
		public int TripId { get; set; }

		[JsonProperty(PropertyName = "PoiId")]
		public int PoiId { get; set; }

		[JsonProperty(PropertyName = "StopType")]
		public TripStopType StopType { get; set; }

		[JsonProperty(PropertyName = "StopAction")]
		public TripStopAction StopAction { get; set; }

		/// <summary>
		/// Sequence is nullable, so a stop can arrive without a position in the trip.
		/// </summary>
		[JsonProperty(PropertyName = "Sequence")]
		public int? Sequence { get; set; }

		[JsonProperty(PropertyName = "Notes")]
		public string Notes { get; set; }

		/// <summary>
		/// Arrival and Departure are nullable and stay null when the server leaves them out.
		/// </summary>
		[JsonProperty(PropertyName = "Arrival")]
		public DateTime? Arrival { get; set; }

		[JsonProperty(PropertyName = "Departure")]
		public DateTime? Departure { get; set; }

		[JsonProperty(PropertyName = "StopWeight")]
		public string StopWeight { get; set; }

		[JsonProperty(PropertyName = "ContactName")]
		public string ContactName { get; set; }

		[JsonProperty(PropertyName = "ContactPhone")]
		public string ContactPhone { get; set; }

		[JsonProperty(PropertyName = "Created")]
		public DateTime Created { get; set; }

		[JsonProperty(PropertyName = "CreatedBy")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// CreatedUser uses the User contract, which holds only an id and names.
		/// </summary>
		[JsonProperty(PropertyName = "CreatedUser")]
		public User CreatedUser { get; set; }

		[JsonProperty(PropertyName = "Modified")]
		public DateTime? Modified { get; set; }

		[JsonProperty(PropertyName = "ModifiedBy")]
		public int? ModifiedBy { get; set; }

		[JsonProperty(PropertyName = "PointOfInterest")]
		public PoiInfo PointOfInterest { get; set; }
	}
}
