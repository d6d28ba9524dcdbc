/*
 * Saves and reads the locally stored driver statuses for a log date; saving is asynchronous and
 * reports success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface ILogEventService : IDataBaseService
    {
        Task<bool> SetLocalDriverLogs(DateTime logDate, IEnumerable<DTO.DriverStatuses> statuses);

        IEnumerable<DTO.DriverStatuses> GetLocalDriverLogs(DateTime logDate);
    }
}
