/*
 * Request body for a trip check-in. It carries position, optional accuracy, notes, creation
 * details and the point of interest, together with the identity and time zone fields it inherits.
 */
using System;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class CheckIn : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "TripId")]
		public int TripId { get; set; }

		/// <summary>
		/// Serialized under the JSON key "Type", not the property name.
		/// </summary>
		[JsonProperty(PropertyName = "Type")]
		public string CheckInType { get; set; }

		[JsonProperty(PropertyName = "Latitude")]
		public double Latitude { get; set; }

		[JsonProperty(PropertyName = "Longitude")]
		public double Longitude { get; set; }

		[JsonProperty(PropertyName = "Notes")]
		public string Notes { get; set; }

		[JsonProperty(PropertyName = "Created")]
		public DateTime Created { get; set; }

		[JsonProperty(PropertyName = "CreatedBy")]
		public int CreatedBy { get; set; }

		[JsonProperty(PropertyName = "PoiId")]
		public int PoiId { get; set; }

		[JsonProperty(PropertyName = "Accuracy")]
		public double? Accuracy { get; set; }
	}
}
