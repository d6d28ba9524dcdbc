/*
 * Wraps one log event from the JSON "logEvent" property, typed as this namespace's LogEvent DTO.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
    [UsedImplicitly]
    public class LogEventResponse
    {
        [JsonProperty("logEvent"), UsedImplicitly]
        public LogEvent LogEvent { get; set; }
    }
}
