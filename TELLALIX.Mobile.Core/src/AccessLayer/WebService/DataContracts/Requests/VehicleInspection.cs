/*
 * Request body for one vehicle inspection report: its id and date, vehicle and trailer numbers
 * with their defects as text, remarks and place, plus the inherited UserIdentity fields.
 */
using System;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class VehicleInspection : UserIdentity
	{
		[JsonProperty(PropertyName = "Id")]
		public int Id { get; set; }

		/// <summary>
		/// Date is a non-nullable DateTime, so an unset value is sent as DateTime.MinValue.
		/// </summary>
		[JsonProperty(PropertyName = "Date")]
		public DateTime Date { get; set; }

		[JsonProperty(PropertyName = "VehicleNumber")]
		public string VehicleNumber { get; set; }

		[JsonProperty(PropertyName = "TrailerNumber")]
		public string TrailerNumber { get; set; }

		[JsonProperty(PropertyName = "VehicleDefects")]
		public string VehicleDefects { get; set; }

		[JsonProperty(PropertyName = "TrailerDefects")]
		public string TrailerDefects { get; set; }

		[JsonProperty(PropertyName = "Remarks")]
		public string Remarks { get; set; }

		[JsonProperty(PropertyName = "City")]
		public string City { get; set; }

		[JsonProperty(PropertyName = "State")]
		public string State { get; set; }
	}
}
