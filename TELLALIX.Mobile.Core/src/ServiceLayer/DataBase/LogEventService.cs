/*
 * Keeps the logged-in user's driver status log for one day in the local database.
 * SetLocalDriverLogs replaces every stored event of that user whose start falls in the day with
 * events built from the given statuses, marks them as created, and starts a light sync when the
 * internet is reachable. GetLocalDriverLogs reads them back, fills in the status the day opens
 * with from the latest earlier event or an off-duty default, and drops consecutive repeats of the
 * same status. Both methods log any exception and return a failure value instead of throwing.
 */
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
                // The day is the half-open window from logDate up to, but not including, the same
                // time one day later.
                DateTime logDateNextDay = logDate.AddDays(1);
                int loggedUserId = _loggedUser.User.Id;
                LogEvent[] dayLogEvents = _logEventDataAccess.SelectWhere(x =>
                        x.CreatedBy == loggedUserId && (x.Started >= logDate) && (x.Started < logDateNextDay))
                        .ToArray();

                // The stored events for the day are deleted before the new ones are inserted, so
                // the given statuses become the day's whole log.
                foreach (LogEvent logEvent in dayLogEvents)
                {
                    _logEventDataAccess.Delete(logEvent);
                }

                List<LogEvent> newLogEvents = statuses.Select(s => new LogEvent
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

                _logEventDataAccess.InsertAll(newLogEvents);
                // Sync is started only when a connection is found, and it is not awaited, so the
                // method returns true without waiting for it.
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
                // All of the user's events are loaded, not just the day's, because earlier events
                // are needed to find the status carried into the day.
                LogEvent[] userLogEvents = _logEventDataAccess.SelectWhere(x =>
                        x.CreatedBy == loggedUserId
                        )
                        .ToArray();
                List<LogEvent> dayLogEvents = userLogEvents
                    .Where(x => (x.Started >= logDate) && (x.Started < logDateNextDay))
                    .OrderBy(l => l.Started)
                    .ThenBy(l => l.Id)
                    .ToList();
                LogEvent firstLogEvent = dayLogEvents.MinBy(e => e.Started, false);
                // When no event starts exactly at the start of the day, the latest earlier event
                // is put first. If there is none, a new off-duty event at logDate is put first.
                // That event is not stored.
                if (firstLogEvent == null || firstLogEvent.Started != logDate.StartOfDay())
                {
                    LogEvent[] earlierLogEvents = userLogEvents.Where(x => x.Started < logDate)
                        .ToArray();
                    if (earlierLogEvents.Any())
                    {
                        firstLogEvent = earlierLogEvents.MaxBy(l => l.Started, true);
                    }
                    else
                    {
                        firstLogEvent = new LogEvent
                        {
                            Started = logDate,
                            Status = (int)Entities.Enums.DriverStatus.OffDuty
                        };
                    }

                    dayLogEvents.Insert(0, firstLogEvent);
                }

                // Keeps only the first event of each run of equal statuses. For example, OffDuty,
                // OffDuty, Driving, OffDuty becomes OffDuty, Driving, OffDuty.
                if (dayLogEvents.Count() > 1)
                {
                    var statusChanges = new List<LogEvent>();
                    foreach (LogEvent logEvent in dayLogEvents)
                    {
                        var lastItem = statusChanges.LastOrDefault();
                        var isAdd = false;
                        if (lastItem == null)
                        {
                            isAdd = true;
                        }
                        else if (logEvent.Status != lastItem.Status)
                        {
                            isAdd = true;
                        }

                        if (isAdd)
                        {
                            statusChanges.Add(logEvent);
                        }
                    }

                    dayLogEvents.Clear();
                    dayLogEvents = statusChanges;
                }

                var result = dayLogEvents.Select(e => new DriverStatuses
                {
                    City = e.City,
                    Date = e.Started,
                    DriverStatus = e.Status,
                    State = e.State,
                    Note = e.Notes
                }).ToArray();

                // Sorting by Date again keeps the output in time order after the start-of-day
                // event has been inserted.
                result = result.OrderBy(s => s.Date).ToArray();

                return result;
            }
            catch (Exception ex)
            {
                ex.Log();
                // Any exception yields an empty list, so callers cannot tell a failure from a day
                // with no events.
                return new List<DriverStatuses>();
            }
        }
    }

    public static class TaskExtensions
    {
        /// <summary>
        /// The body is empty, so a call only discards the given task without awaiting or observing
        /// it.
        /// </summary>
        public static void Forget(this Task task)
        {
        }
    }
}
