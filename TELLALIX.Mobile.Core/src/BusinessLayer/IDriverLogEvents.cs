using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface IDriverLogEvents
    {
        IEnumerable<DriverStatuses> GetEvents(DateTime date);

        Task SaveEvents(DateTime date, IEnumerable<DriverStatuses> events);

        Entities.DB.LogEvent GetLastDriverLogEvent();

        /// <summary>
        /// Adjust the driverLogs
        /// </summary>
        /// <param name="originalEventsArray">The original driver log.</param>
        /// <param name="newEventsArray">The driver log array containing the newEvents for a date.</param>
        /// <returns>The adjusted the driverLogs.</returns>
        IEnumerable<DriverStatuses> Adjust(IEnumerable<DriverStatuses> originalEventsArray, IEnumerable<DriverStatuses> newEventsArray);

        IEnumerable<DriverStatuses> GetEventsSince(DateTime date);
    }
}
