/*
 * Request body for fetching driver logs. Date is written as MM/dd/yyyy by the custom converter,
 * and Dates is sent as a raw string.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{


	public class DriverLog : UserIdentityAndTimeZone
	{
		[JsonProperty(PropertyName = "Dates")]
		public string Dates { get; set; }

		[JsonProperty(PropertyName = "Date")][JsonConverter(typeof(CustomDateTimeConverter))]
		public DateTime Date { get; set; }

	}
}
