/*
 * Returns driver statuses for one date, using the DTO DriverStatuses type as its result.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public interface IDriverLogsDataLayer
    {
        IEnumerable<DriverStatuses> GetStatuses(DateTime date);
    }
}
