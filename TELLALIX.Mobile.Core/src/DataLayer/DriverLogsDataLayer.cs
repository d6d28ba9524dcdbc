/*
 * Supplies a driver's status entries for a log date and picks the source by the date's age. Dates
 * after the UTC cache limit are read from local log events. Older dates are requested from the
 * user info web service with the user's id, token and time zone offset.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public class DriverLogsDataLayer : BaseDataLayer, IDriverLogsDataLayer
    {
        private readonly ILogEventService _logEventService;
        private readonly ITimeZoneService _timeZoneService;
        private readonly IUserInfoService _userInfoService;
        private readonly ILoggedUser _loggedUser;

        #region CTOR

        public DriverLogsDataLayer(ILogEventService logEventService, ILoggedUser loggedUser, ITimeZoneService timeZoneService, IUserInfoService userInfoService)
        {
            _logEventService = logEventService;
            _loggedUser = loggedUser;
            _timeZoneService = timeZoneService;
            _userInfoService = userInfoService;
        }

        #endregion CTOR

        public IEnumerable<DriverStatuses> GetStatuses(DateTime logDate)
        {
            var cacheLimitDate = _timeZoneService.GetCacheLimitDateUtc();
            var loggedUser = _loggedUser.User;

            // ?? binds tighter than ?:, so it applies only to the web call: a null from the
            // service becomes an empty array, while the local result is returned as is.
            var driverLog = logDate > cacheLimitDate ?
                _logEventService.GetLocalDriverLogs(logDate) :
                _userInfoService.GetDriverStatuses(loggedUser.Id, logDate, loggedUser.Token, _timeZoneService.GetTimeZoneOffset())
                ?? new DriverStatuses[] { };

            return driverLog;
        }
    }
}
