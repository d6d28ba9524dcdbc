/*
 * Fetches a driver's log entries for a date from the web service, maps them to DriverStatuses,
 * aligns a first entry that does not start at that day's midnight, and numbers the entries by
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.WebService;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Services for getting information about user.
    /// </summary>
    [UsedImplicitly]
    public class UserInfoService : IUserInfoService
    {
        /// <summary>
        /// Data contract for driver information.
        /// </summary>
        private readonly IDriverContract _driverContract;

        /// <summary>
        /// Constructor - initializes state.
        /// </summary>
        public UserInfoService(IDriverContract driverContract)
        {
            _driverContract = driverContract;
        }

        /// <summary>
        /// Statuses of the driver for the given date.
        /// </summary>
        public IEnumerable<DriverStatuses> GetDriverStatuses(int driverId, DateTime date, string token, int timeZone)
        {
            var request = new AccessLayer.WebService.DataContracts.Requests.DriverLog
                {
                    DriverId = driverId,
                    Token = token,
                    TimeZone = timeZone,
                    Date = date
                };
            var response = _driverContract.GetDriverLogs(request);



            var driverStatuses = response.Select(driverLog => new DriverStatuses
                {
                    City = driverLog.City,
                    Date = driverLog.Date,
                    DriverStatus = (int)driverLog.DriverStatus,
                    Id = driverLog.Id,
                    Note = driverLog.Note,
                    State = driverLog.State
                }).ToList();


            // When the first entry does not start at midnight of the requested day, it is either
            // dropped because another entry already starts at midnight, or its date is set to
            // midnight so the list begins at the day's start. E.g. for the 5th with a first entry
            // at 22:00 on the 4th: if an entry at 00:00 on the 5th exists the first is removed,
            // otherwise its date becomes 00:00 on the 5th.
            if (driverStatuses.Any() && driverStatuses[0].Date != date.Date)
            {
                var begin = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
                var sameLogBetweenMakeUpAndOriginal = driverStatuses.FirstOrDefault(x => x.Date == begin);
                if(sameLogBetweenMakeUpAndOriginal != null)
                {
                    driverStatuses.Remove(driverStatuses[0]);
                }
                else
                {
                    driverStatuses[0].Date = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
                }
            }

            // Positions are assigned after any removal, so they run from 0 to Count-1 in list
            // order with no gaps.
            for (int i = 0; i < driverStatuses.Count; i++)
            {
                driverStatuses[i].Position = i;
            }

            return driverStatuses;
        }
    }
}
