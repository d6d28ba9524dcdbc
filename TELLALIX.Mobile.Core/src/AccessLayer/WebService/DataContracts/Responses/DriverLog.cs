/*
 * Response entry for one driver log record: its id, date, driver status, place and note, read by
 * Newtonsoft.Json.
 */
using System;
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class DriverLog
	{
		[JsonProperty(PropertyName = "Id")]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "Date")]
		public DateTime Date { get; set; }

		/// <summary>
		/// A missing DriverStatus key leaves the enum at its zero value.
		/// </summary>
		[JsonProperty(PropertyName = "DriverStatus")]
		public DriverStatus DriverStatus { get; set; }

		[JsonProperty(PropertyName = "City")]
		public string City { get; set; }

		[JsonProperty(PropertyName = "State")]
		public string State { get; set; }

		[JsonProperty(PropertyName = "Note")]
		public string Note { get; set; }
	}
}
