/*
 * Request body for editing one driver log entry. It sends the duty status as a plain int, optional
 * begin and end times, city, state and a note. Identity and time zone are inherited.
 */
using System;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class DriverEditLog : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "LogId")]
		public int LogId { get; set; }

		[JsonProperty(PropertyName = "DriverStatus")]
        public int DriverStatus { get; set; }

		[JsonProperty(PropertyName = "Begin")]
		public DateTime? Begin { get; set; }

		[JsonProperty(PropertyName = "End")]
		public DateTime? End { get; set; }

		[JsonProperty(PropertyName = "City")]
		public string City { get; set; }

		[JsonProperty(PropertyName = "State")]
		public string State { get; set; }

		[JsonProperty(PropertyName = "Note")]
		public string Note { get; set; }
	}
}
