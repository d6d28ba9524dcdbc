/*
 * Holds log headers from a JSON "logHeaders" array, typed as the LogHeader DTO declared in this
 * same namespace.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	[UsedImplicitly]
	public class LogHeaderIndexResponse
	{
		[JsonProperty("logHeaders"), UsedImplicitly]
		public List<LogHeader> LogHeaders { get; set; }
	}
}
