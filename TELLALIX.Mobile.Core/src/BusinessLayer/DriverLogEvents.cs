/*
 * Reads, times, saves and merges a driver's duty-status events for one day, converting between
 * home time and UTC. GetEvents and GetEventsSince load statuses, set each Date to trimmed home
 * time while DateUtc keeps the UTC value, then let PopulateStatusDurations number the events and
 * give each a duration. Adjust carries Note, City and State from an earlier list onto a new one.
 * GetLastDriverLogEvent returns the latest stored log event, filling in coordinates from the
 * current location when it has none.
 */
namespace TELLALIX.Mobile.Core.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using TELLALIX.Mobile.Core.AccessLayer.DataBase;
    using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
    using TELLALIX.Mobile.Core.DataLayer;
    using TELLALIX.Mobile.Core.Entities.DB;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using LogEvent = TELLALIX.Mobile.Core.Entities.DB.LogEvent;
    using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
    using TELLALIX.Mobile.Core.Utility.Extensions;

    public class DriverLogEvents : IDriverLogEvents
    {
        private readonly IDriverLogsDataLayer _driverLogsDataLayer;
        private readonly ILogEventService _logEventService;
        private readonly ILogEventDataAccess _logEventDataAccess;
        private readonly ICurrentLocation _currentLocation;
        private readonly ITimeZoneService _timeZoneService;

        public DriverLogEvents(
            IDriverLogsDataLayer driverLogsDataLayer,
            ILogEventService logEventService,
            ILogEventDataAccess logEventDataAccess,
            ICurrentLocation currentLocation,
            ITimeZoneService timeZoneService)
        {
            _driverLogsDataLayer = driverLogsDataLayer;
            _logEventService = logEventService;
            _logEventDataAccess = logEventDataAccess;
            _currentLocation = currentLocation;
            _timeZoneService = timeZoneService;
        }

        public IEnumerable<DriverStatuses> GetEvents(DateTime date)
        {
            try
            {
                // Clamping in PopulateStatusDurations is measured from this start of day, so any
                // time part of the argument is dropped.
                date = date.StartOfDay();
                var utcDate = date.FromHomeToUtc();
                var events = _driverLogsDataLayer.GetStatuses(utcDate).ToList();

                foreach (var e in events)
                {
                    // The data layer returns Date in UTC. Durations are computed from the exact
                    // DateUtc, while the trimmed home time is used for ordering and time of day.
                    var utc = e.Date;
                    e.Date = utc.FromUtcToHome().Trim();
                    e.DateUtc = utc;
                }

                return PopulateStatusDurations(events, date, utcDate, _timeZoneService);
            }
            catch (Exception exception)
            {
                exception.Log();
                throw;
            }
        }

        /// <summary>
        /// Sorts by home time, with Id breaking ties, and sets Position and Duration on the events
        /// themselves. An empty list is returned as is. Each event lasts until the next one's UTC
        /// time. A gap under one minute drops the event and uses no position, so positions stay
        /// consecutive. The last event runs until the logged user's current time if the day is
        /// today, otherwise until midnight.
        /// </summary>
        public static IEnumerable<DriverStatuses> PopulateStatusDurations(
            IList<DriverStatuses> events,
            DateTime date,
            DateTime utcDate,
            ITimeZoneService timeZoneService)
        {
            //// order
            events = events.OrderBy(e => e.Date).ThenBy(e => e.Id).ToArray();
            if (!events.Any())
                return events;
            // The earliest event may have started before the day began; its start is clamped to
            // the day's start.
            var earliestEvent = events.MinBy(e => e.Date);

            //// populate from x to (x + 1)
            var durations = new List<DriverStatuses>();
            var count = events.Count();
            var position = 1;
            for (int i = 0; i < count - 1; i++)
            {
                var current = events[i];
                var next = events[i + 1];

                var currentUtc = current.DateUtc;
                var nextUtc = next.DateUtc;

                // Example: earliest status at 21:00 the day before, next at 06:00. Duration counts
                // from the day's start and gives 6 hours, while RealDuration keeps the full 9
                // hours.
                if (current == earliestEvent && earliestEvent.Date < date)
                {
                    currentUtc = utcDate;
                    current.RealDuration = next.DateUtc - current.DateUtc;
                }

                var duration = nextUtc - currentUtc;
                if (duration.TotalMinutes < 1)
                    continue;

                current.Position = position;
                current.Duration = duration;
                durations.Add(current);

                position++;
            }

            // A lone event that began before the day is moved to the day's start first, so its
            // time of day is 0 and it spans the whole day, or up to now.
            var last = events.Last();
            if (last == earliestEvent && earliestEvent.Date < date)
            {
                earliestEvent.Date = date;
                earliestEvent.DateUtc = utcDate;
            }

            //// last event: duration is until midnight
            last.Position = durations.Count + 1;
            //// at this point all dates are converted from UTC to Home timezone 
            var lastEventTime = last.Date.TimeOfDay.TotalMinutes;

            // Example for a past day: a last event at 22:30 is 1350 minutes into the day, so it
            // gets 1440 - 1350 = 90 minutes.
            var loggedUserNow = timeZoneService.GetLoggedUserNow();
            last.Duration = date.Date == loggedUserNow.Date
                ? TimeSpan.FromMinutes(loggedUserNow.TimeOfDay.TotalMinutes - lastEventTime)
                : TimeSpan.FromMinutes(1440 - lastEventTime);
            durations.Add(last);

            // The earliest event's Date is rewritten only after all durations are computed, so
            // from here it reads as starting at the day's start.
            if (earliestEvent.Date < date)
            {
                earliestEvent.Date = date;
                earliestEvent.DateUtc = utcDate;
            }
            return durations;
        }

        /// <summary>
        /// A false result from the service becomes a DriverLogsNotSaved exception.
        /// </summary>
        public async Task SaveEvents(DateTime date, IEnumerable<DriverStatuses> events)
        {
            date = date.Date;
            var utcDate = date.FromHomeToUtc();
            var eventList = events.ToList();

            var saved = await _logEventService.SetLocalDriverLogs(utcDate, eventList);

            if (!saved)
                throw new DriverLogsNotSaved();
        }

        /// <summary>
        /// Started is converted to home time on the returned object. If that object lacks latitude
        /// or longitude and the current location is defined, the current coordinates and accuracy
        /// are copied onto it.
        /// </summary>
        public LogEvent GetLastDriverLogEvent()
        {
            LogEvent result;

            var logEvents = _logEventDataAccess.SelectAll()
                                 .OrderBy(e => e.Started).ThenByDescending(e => e.Id);
            result = logEvents.MaxBy(e => e.Started, true);
            result.Started = result.Started.FromUtcToHome();

            if (result.Lat != null && result.Long != null)
                return result;

            var location = _currentLocation.Location;
            if (!location.IsDefined())
                return result;

            double? lat;
            double? lng;
            location.GetLatLng(out lat, out lng);
            result.Lat = lat;
            result.Long = lng;
            result.Accuracy = location != null ? location.Accuracy : (double?)null;

            return result;
        }

        /// <summary>
        /// Returns newEvents with Note, City and State taken from the original event with the same
        /// Date. Failing that, it takes them from the latest original before the next new event's
        /// Date, or before this event's end of day if it is last. If either list is empty,
        /// newEvents are returned unchanged.
        /// </summary>
        public IEnumerable<DriverStatuses> Adjust(
            IEnumerable<DriverStatuses> originalEvents,
            IEnumerable<DriverStatuses> newEvents)
        {
            originalEvents.ThrowIfNull("originalEvents");
            newEvents.ThrowIfNull("newEvents");

            // Materializing both sequences means the repeated Count, ElementAt and FirstOrDefault
            // calls don't re-run a deferred query, and edits land on the returned objects.
            newEvents = newEvents.ToList();
            originalEvents = originalEvents.ToList();

            //// in this case we shouldn't do anything, return what we already have
            var countNewEvents = newEvents.Count();
            var countOldEvents = originalEvents.Count();
            if (countNewEvents == 0 || countOldEvents == 0)
                return newEvents;

            for (int i = 0; i < countNewEvents; i++)
            {
                var newEvent = newEvents.ElementAt(i);
                var newEventDate = newEvent.Date;
                var originalEvent = originalEvents.FirstOrDefault(e => e.Date.Equals(newEventDate));

                if (originalEvent != null)
                {
                    //// preserve custom values if original event is in the new event
                    SwapValues(originalEvent, newEvent);
                    continue;
                }
                var index = i + 1;
                // Example: new events at 08:00 and 12:00, originals at 07:00 and 10:00. The 08:00
                // event has no exact match, its bound is 12:00, so it takes the 10:00 original's
                // values.
                var upboundDate = index < countNewEvents ? newEvents.ElementAt(index).Date : newEventDate.EndOfDay();
                var nearestFromLeft = GetNearestFromLeft(upboundDate, originalEvents);
                if (nearestFromLeft != null)
                {
                    //// preserve custom values if something is found to the left
                    SwapValues(nearestFromLeft, newEvent);
                }
            }

            return newEvents;
        }

        /// <summary>
        /// Same pipeline as GetEvents, but the date is not moved to the start of the day, so the
        /// earliest event is clamped to the given moment itself.
        /// </summary>
        public IEnumerable<DriverStatuses> GetEventsSince(DateTime date)
        {
            DateTime utcDate = date.FromHomeToUtc();

            try
            {
                var logs = _driverLogsDataLayer.GetStatuses(utcDate).ToList();

                foreach (var log in logs)
                {
                    var utc = log.Date;
                    log.Date = utc.FromUtcToHome().Trim();
                    log.DateUtc = utc;
                }

                return PopulateStatusDurations(logs, date, utcDate, _timeZoneService);
            }
            catch (Exception exception)
            {
                exception.Log();
                throw;
            }
        }

        /// <summary>
        /// Picks the original with the largest Date strictly before dateTime; Adjust treats null as
        /// no match.
        /// </summary>
        private static DriverStatuses GetNearestFromLeft(DateTime dateTime, IEnumerable<DriverStatuses> originalEvents)
        {
            var filtered = originalEvents.Where(e => e.Date < dateTime);
            var nearestFromLeft = filtered.MaxBy(e => e.Date);
            return nearestFromLeft;
        }

        /// <summary>
        /// Copies one way, from the first argument onto the second.
        /// </summary>
        private static void SwapValues(DriverStatuses from, DriverStatuses to)
        {
            to.Note = from.Note;
            to.City = from.City;
            to.State = from.State;
        }
    }
}
