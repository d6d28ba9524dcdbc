using System;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    /// <summary>
    /// A duty status change the driver makes.
    /// </summary>
    public class ChangeDriverStatusData
    {
        public DriverStatus DriverStatus { get; set; }

        /// <summary>
        /// When the new status starts, in UTC; now when not set.
        /// </summary>
        public DateTime? StatusTime { get; set; }

        public Location Location { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Notes { get; set; }
    }
}
