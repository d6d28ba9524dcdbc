/*
 * Carries a user's offline changes to the web service in one request. Sync records, trips and
 * check-ins are serialized by Newtonsoft.Json under fixed property names, and the identity fields
 * are inherited from UserIdentity.
 */
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
    #region using

    using System.Collections.Generic;
    using TELLALIX.Mobile.Core.Entities;

    #endregion

    public class OfflineSyncRequest : UserIdentity
    {
        #region public

        [JsonProperty(PropertyName = "Data")]
        public IEnumerable<SyncData> Data { get; set; }

        [JsonProperty(PropertyName = "Trips")]
        public IEnumerable<Trip> Trips { get; set; }

        [JsonProperty(PropertyName = "Checkins")]
        public IEnumerable<CheckIn> Checkins { get; set; }

        /// <summary>
        /// Left out of the JSON payload, so these ids travel only in memory alongside the request.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<int> CheckinsIds { get; set; }

        #endregion
    }
}
