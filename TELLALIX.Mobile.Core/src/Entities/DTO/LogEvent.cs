/*
 * App-side driver status log event holding the enum status, start time, optional position and
 * accuracy, and location names.
 */
using TELLALIX.Mobile.Core.Entities.Enums;
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class LogEvent : EntityDto
    {
        public Int32? DailyLogHeaderId { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Stored in the database as its integer value, so the enum's numbering must stay stable.
        /// </summary>
        public DriverStatus Status { get; set; }

        public Double? Lat { get; set; }

        public Double? Long { get; set; }

        public Double? Accuracy { get; set; }

        public Int32? CountryId { get; set; }

        public Int32? StateId { get; set; }

        public String City { get; set; }

        public String Notes { get; set; }

        public Int32 CreatedBy { get; set; }

        public DateTime? Modified { get; set; }

        public Int32? ModifiedBy { get; set; }

        public String State { get; set; }

        public DateTime Started { get; set; }
    }
}
