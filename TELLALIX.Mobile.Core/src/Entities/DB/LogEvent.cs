/*
 * Stores one log event row: an integer status, an optional daily log header id, optional
 * coordinates with accuracy, location ids and names, notes, and the start time.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class LogEvent : BaseEntityWithModifyAndCreatedStamps
    {
        public int? DailyLogHeaderId { get; set; }
        public int Status { get; set; }
        public double? Lat { get; set; }
        public double? Long { get; set; }
        public double? Accuracy { get; set; }
        public int? CountryId { get; set; }
        public int? StateId { get; set; }
        public string City { get; set; }
        public string Notes { get; set; }
        public DateTime Started { get; set; }
        public string State { get; set; }
    }
}
