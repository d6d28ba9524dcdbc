/*
 * Web-service DTO for one log event, with each property bound to the JSON key named in its
 * attribute. Nullable properties stay null when their key is missing or null. The non-nullable
 * ones (Id, Created, Status, CreatedBy, Started) fall back to type defaults such as 0 or
 * DateTime.MinValue when their key is missing. Inside this namespace the bare name LogEvent refers
 * to this DTO, not to the imported entity of the same name.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
    [UsedImplicitly]
    public class LogEvent
    {
        [JsonProperty(PropertyName = "Id"), UsedImplicitly]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so an event sent without a global identifier deserializes with null here.
        /// </summary>
        [JsonProperty(PropertyName = "Guid"), UsedImplicitly]
        public Guid? Guid { get; set; }

        [JsonProperty(PropertyName = "DailyLogHeaderId"), UsedImplicitly]
        public int? DailyLogHeaderId { get; set; }

        [JsonProperty(PropertyName = "Created"), UsedImplicitly]
        public DateTime Created { get; set; }

        [JsonProperty(PropertyName = "Status"), UsedImplicitly]
        public int Status { get; set; }

        /// <summary>
        /// Lat and Long are each optional, so a missing position reads as null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "Lat"), UsedImplicitly]
        public double? Lat { get; set; }

        [JsonProperty(PropertyName = "Long"), UsedImplicitly]
        public double? Long { get; set; }

        [JsonProperty(PropertyName = "Accuracy"), UsedImplicitly]
        public double? Accuracy { get; set; }

        [JsonProperty(PropertyName = "CountryId"), UsedImplicitly]
        public int? CountryId { get; set; }

        [JsonProperty(PropertyName = "StateId"), UsedImplicitly]
        public int? StateId { get; set; }

        [JsonProperty(PropertyName = "City"), UsedImplicitly]
        public string City { get; set; }

        [JsonProperty(PropertyName = "Notes"), UsedImplicitly]
        public string Notes { get; set; }

        [JsonProperty(PropertyName = "CreatedBy"), UsedImplicitly]
        public int CreatedBy { get; set; }

        [JsonProperty(PropertyName = "Modified"), UsedImplicitly]
        public DateTime? Modified { get; set; }

        [JsonProperty(PropertyName = "ModifiedBy"), UsedImplicitly]
        public int? ModifiedBy { get; set; }

        [JsonProperty(PropertyName = "Started"), UsedImplicitly]
        public DateTime Started { get; set; }

        [JsonProperty(PropertyName = "State"), UsedImplicitly]
        public string State { get; set; }
    }
}
