/*
 * Adds a listing of daily log headers to the generic entity contract, bounded by optional begin
 * and end dates and a since time.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface ILogHeaderContract : IEntityContract<DailyLogHeader>
    {
        IList<DailyLogHeader> GetLogHeaders(DateTime? beginDate, DateTime? endDate, DateTime? since);
    }
}
