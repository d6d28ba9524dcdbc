/*
 * Adds a log event listing by date range to the generic entity contract; allAfter is optional.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface ILogEventContract : IEntityContract<LogEvent>
    {
        IList<LogEvent> GetLogEvents(DateTime? beginDate, DateTime? endDate, DateTime? allAfter = default(DateTime?));
    }
}
