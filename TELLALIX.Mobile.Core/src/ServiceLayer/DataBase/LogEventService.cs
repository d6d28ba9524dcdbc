namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using TELLALIX.Mobile.Core.AccessLayer.DataBase;
    using TELLALIX.Mobile.Core.BusinessLayer;
    using Entities.DB;
    using Entities.DTO;
    using LogEvent = Entities.DB.LogEvent;
    using ServiceLayer.Web;
    using Utility.Extensions;

    public class LogEventService : DataBaseService, ILogEventService
    {
        private readonly ILogEventDataAccess _logEventDataAccess;
        private readonly ILoggedUser _loggedUser;
        private readonly ILogEventSyncService _synchronize;

        public LogEventService(ILogEventDataAccess logEventDataAccess, ILoggedUser loggedUser, ILogEventSyncService synchronize)
        {
            _logEventDataAccess = logEventDataAccess;
            _loggedUser = loggedUser;
            _synchronize = synchronize;
        }

        public async Task<bool> SetLocalDriverLogs(DateTime logDate, IEnumerable<DriverStatuses> statuses)
        {
            try
            {
                DateTime logDateNextDay = logDate.AddDays(1);
                int loggedUserId = _loggedUser.User.Id;
                LogEvent[] objLogEvents = _logEventDataAccess.SelectWhere(x =>
                        x.CreatedBy == loggedUserId && (x.Started >= logDate) && (x.Started < logDateNextDay))
                        .ToArray();

                foreach (LogEvent logEvent in objLogEvents)
                {
                    _logEventDataAccess.Delete(logEvent);
                }

                List<LogEvent> localObjLogEvents = statuses.Select(s => new LogEvent
                {
                    Status = s.DriverStatus,
                    Started = s.Date,
                    City = s.City,
                    State = s.State,
                    Notes = s.Note,
                    SyncType = SyncType.Created,
                    Guid = Guid.NewGuid(),
                    CreatedBy = _loggedUser.User.Id,
                    Created = DateTime.UtcNow
                }).ToList();

                _logEventDataAccess.InsertAll(localObjLogEvents);
                var isConnected = await ToolsExtensions.IsInternetConnectionAvailableAsync();
                if (isConnected)
                {
                    _synchronize.PerformLightSyncAsync().Forget();
                }

                return true;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        public IEnumerable<DriverStatuses> GetLocalDriverLogs(DateTime logDate)
        {
            try
            {
                DateTime logDateNextDay = logDate.AddDays(1);
                int loggedUserId = _loggedUser.User.Id;
                LogEvent[] localObjLogEvents = _logEventDataAccess.SelectWhere(x =>
                        x.CreatedBy == loggedUserId
                        )
                        .ToArray();
                List<LogEvent> objLogEvents = localObjLogEvents
                    .Where(x => (x.Started >= logDate) && (x.Started < logDateNextDay))
                    .OrderBy(l => l.Started)
                    .ThenBy(l => l.Id)
                    .ToList();
                LogEvent objLogEvent = objLogEvents.MinBy(e => e.Started, false);
                if (objLogEvent == null || objLogEvent.Started != logDate.StartOfDay())
                {
                    LogEvent[] objLastLogEvents = localObjLogEvents.Where(x => x.Started < logDate)
                        .ToArray();
                    if (objLastLogEvents.Any())
                    {
                        objLogEvent = objLastLogEvents.MaxBy(l => l.Started, true);
                    }
                    else
                    {
                        objLogEvent = new LogEvent
                        {
                            Started = logDate,
                            Status = 3
                        };
                    }

                    objLogEvents.Insert(0, objLogEvent);
                }

                if (objLogEvents.Count() > 1)
                {
                    var list = new List<LogEvent>();
                    foreach (LogEvent objLog in objLogEvents)
                    {
                        var lastItem = list.LastOrDefault();
                        var isAdd = false;
                        if (lastItem == null)
                        {
                            isAdd = true;
                        }
                        else if (objLog.Status != lastItem.Status)
                        {
                            isAdd = true;
                        }

                        if (isAdd)
                        {
                            list.Add(objLog);
                        }
                    }

                    objLogEvents.Clear();
                    objLogEvents = list;
                }

                var result = objLogEvents.Select(e => new DriverStatuses
                {
                    City = e.City,
                    Date = e.Started,
                    DriverStatus = e.Status,
                    State = e.State,
                    Note = e.Notes
                }).ToArray();

                result = result.OrderBy(s => s.Date).ToArray();

                return result;
            }
            catch (Exception ex)
            {
                ex.Log();
                return new List<DriverStatuses>();
            }
        }
    }

    public static class TaskExtensions
    {
        public static void Forget(this Task task)
        {
        }
    }
}
