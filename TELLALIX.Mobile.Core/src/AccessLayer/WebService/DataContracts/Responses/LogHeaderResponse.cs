/*
 * Wraps one LogHeader DTO read from the JSON "logHeader" property.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	[UsedImplicitly]
	public class LogHeaderResponse
	{
		[JsonProperty("logHeader"), UsedImplicitly]
		public LogHeader LogHeader { get; set; }
	}
}
