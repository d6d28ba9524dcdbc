/*
 * Groups one shift's daily time statistics with the driver status entries logged during that
 * shift.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class DriverShift
    {
        public DriverShift()
        {
            // Starts as an empty list so callers can add entries without a null check.
            LogEvents = new List<DriverStatuses>();
        }
        public DailyTimeStatistic Stats { get; set; }

        public List<DriverStatuses> LogEvents { get; set; }

    }
}
