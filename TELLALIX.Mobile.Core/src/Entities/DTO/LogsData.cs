/*
 * Groups the database Dvir, LogEvent and DailyLogHeader entities into one bundle. Each collection
 * stays null until it is assigned.
 */
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class LogsData
    {
        public IEnumerable<DB.Dvir> Dvirs { get; set; }

        public IEnumerable<DB.LogEvent> Logs { get; set; }

        public IEnumerable<DB.DailyLogHeader> Headers { get; set; }
    }
}
