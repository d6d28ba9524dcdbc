using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	/// <summary>
	///     Ответ с логом.
	/// </summary>
	public class Log
	{
		/// <summary>
		///     DVIRы.
		/// </summary>
		[JsonProperty(PropertyName = "DVIRS")]
		public IEnumerable<Dvir> Dvirs { get; set; }

		/// <summary>
		///     Логи.
		/// </summary>
		[JsonProperty(PropertyName = "Logs")]
		public IEnumerable<TELLALIX.Mobile.Core.Entities.DB.LogEvent> Logs { get; set; }

		/// <summary>
		///     Заголовки.
		/// </summary>
		[JsonProperty(PropertyName = "Headers")]
		public IEnumerable<DailyLogHeader> Headers { get; set; }
	}

    /// <summary>
    ///     Part of Log response DTO with not resolved DVIRS, LOGS and HEADERS.
    ///     It is used to deserialize only one partially log's entity at a time.
    /// </summary>
    public class PartiallySerializedLog
    {
        /// <summary>
        ///     DVIRs.
        /// </summary>
        [JsonProperty(PropertyName = "DVIRS")]
        public object Dvirs { get; set; }

        /// <summary>
        ///     Logs.
        /// </summary>
        [JsonProperty(PropertyName = "Logs")]
        public object Logs { get; set; }

        /// <summary>
        ///     Headers.
        /// </summary>
        [JsonProperty(PropertyName = "Headers")]
        public object Headers { get; set; }
    }
}
