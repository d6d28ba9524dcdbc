/*
 * Fetches a driver's statuses for a date; timeZone is an int, the same type
 * ITimeZoneService.GetTimeZoneOffset returns.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface IUserInfoService
    {
        IEnumerable<DriverStatuses> GetDriverStatuses(int driverId, DateTime date, string token, int timeZone);

    }
}
