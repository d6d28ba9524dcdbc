/*
 * Request that marks one day's log as signed or unsigned. The date is sent as MM/dd/yyyy and
 * IsSigned goes under the key "SignLog". It derives from UserIdentity, so it carries no time zone.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	public class DriverSignHeader : UserIdentity
	{
		[JsonProperty(PropertyName = "Date")]
		[JsonConverter(typeof(CustomDateTimeConverter))]
		public DateTime Date { get; set; }

		[JsonProperty(PropertyName = "SignLog")]
		public bool IsSigned { get; set; }
	}
}
