/*
 * Computes hours-of-service figures for the logged-in driver from the stored log events.
 * GetRelevantStatuses turns the raw events into timed status intervals. GetShifts cuts those
 * intervals into shifts at each long off-duty run found by GetLastReset. CalculateShiftStats
 * measures each shift against the duty cycle's driving, on-duty and break limits.
 * GetRecapTableData totals on-duty hours per day since the last cycle reset through
 * GetCycleTimeForDate, then appends summary rows. The duty cycle comes from two sources: the
 * factory keyed by the user's rule id for shift figures, and _loggedUser.DutyCycle for recap,
 * reset and window figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using LogEvent = TELLALIX.Mobile.Core.Entities.DB.LogEvent;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    /// <summary>
    /// This class is very important to keep in mind when making changes anywhere in the BusinessLayer
    /// </summary>
    public class RecapTable : IRecapTable
    {
        /// <summary>
        /// Read on every call rather than cached, so a change to the user's duty cycle or rule id
        /// shows up in the next calculation.
        /// </summary>
        private readonly ILoggedUser _loggedUser;
        private readonly ITimeZoneService _timeZoneService;
        private readonly ILogEventDataAccess _logEventDataAccess;

        public RecapTable(ILoggedUser loggedUser, ITimeZoneService timeZoneService, ILogEventDataAccess logEventDataAccess)
        {
            _loggedUser = loggedUser;
            _timeZoneService = timeZoneService;
            _logEventDataAccess = logEventDataAccess;
        }

        /// <summary>
        /// Returns the figures for the shift in progress, with TimeSinceLastBreak measured up to
        /// the current UTC time.
        /// </summary>
        public DailyTimeStatistic GetCurrentTimeStatistic()
        {
            var dutyCycle = DutyCycle();
            var currentTime = _timeZoneService.GetCurrentTimeUtc();
            // GetShifts treats its date as home time, and its list runs newest first, so First()
            // is the current shift.
            var shifts = GetShifts(currentTime.FromUtcToHome(), 1);
            var mostRecentShift = shifts.First();
            var shiftStats = CalculateShiftStats(mostRecentShift.LogEvents, dutyCycle);
            // An empty first shift means the driver is past a full reset or has no events, so the
            // break is counted as ending now and TimeSinceLastBreak comes out as zero.
            if (mostRecentShift.LogEvents.Count == 0)
            {
                shiftStats.EndOfLastBreakUtc = currentTime;
            }
            if (shiftStats.EndOfLastBreakUtc != null)
            {
                shiftStats.TimeSinceLastBreak = currentTime - shiftStats.EndOfLastBreakUtc.Value;
            }
                
            return shiftStats;
        }

        /// <summary>
        /// startDate is a home-time day; shifts are returned newest first, each with its Stats
        /// filled in using one duty cycle built once for the whole loop.
        /// </summary>
        public List<DriverShift> GetShiftsWithTimeStatistics(DateTime startDate, int numShifts = 10)
        {
            var shifts = GetShifts(startDate, numShifts);
            var dutyCycle = DutyCycle();
            foreach (var driverShift in shifts)
            {
                driverShift.Stats = CalculateShiftStats(driverShift.LogEvents, dutyCycle);
            }
            return shifts;
        }

        /// <summary>
        /// Given a collection of log events that make up a single driver shift
        /// we want to calculate the time remaining for on-duty and on-driving time.
        /// </summary>
        /// <param name="shiftEvents">The events to calculate information about.</param>
        /// <param name="dutyCycle"></param>
        /// <returns></returns>
        private static DailyTimeStatistic CalculateShiftStats(IEnumerable<DriverStatuses> shiftEvents, DutyCycle dutyCycle)
        {
            var statistic = new DailyTimeStatistic
            {
                DrivingMax = dutyCycle.DrivingLimit,
                ShiftMax = dutyCycle.OnDutyLimit,
                DutyCycle = dutyCycle
            };
            // The loop needs chronological order, because break runs and limit crossings depend on
            // which events came before.
            var orderedEvents = shiftEvents.OrderBy(x => x.Date);
            var reset = false;

            var notDrivingTimeInRow = new TimeSpan(0);
            var totalDrivingTimeNoBreak = new TimeSpan(0);
            foreach (var se in orderedEvents)
            {
                // These flags describe the state before the current event is added, so each end
                // time below is set only by the event that crosses its limit.
                var shiftCompleted = statistic.Shift >= statistic.ShiftMax;
                var completed = shiftCompleted || statistic.Driving >= statistic.DrivingMax;
                // Despite its name, totalDrivingTimeNoBreak grows with every non-restart status,
                // not only Driving, and is cleared by a restart status of any length.
                var overtimeHit = totalDrivingTimeNoBreak.TotalHours > DailyTimeStatistic.DrivingBeforeBreak.TotalHours;
                if (dutyCycle.RestartDriverStatuses.Contains((DriverStatus)se.DriverStatus))
                {
                    totalDrivingTimeNoBreak = new TimeSpan(0);
                    notDrivingTimeInRow += se.Duration;

                    // A break counts only once consecutive restart statuses add up to 30 minutes.
                    // The end of the event that reaches that total is stored, and later events in
                    // the same run move it forward.
                    if (notDrivingTimeInRow.TotalMinutes >= 30)
                    {
                        statistic.EndOfLastBreakUtc = se.EndedUtc;
                    }

                    // Break time after the first work status still uses up the on-duty window. It
                    // is capped at ShiftMax. For example, with ShiftMax 14h, Shift 13h and a 2h
                    // break ending 18:00, the shift ended at 17:00 and Shift becomes 14h.
                    if (reset && !shiftCompleted)
                    {
                        statistic.Shift += se.Duration;
                        if (statistic.Shift > statistic.ShiftMax)
                        {
                            statistic.ShiftEndedUtc = se.EndedUtc - (statistic.Shift - statistic.ShiftMax);
                            statistic.DrivingEndedUtc = statistic.DrivingEndedUtc ?? statistic.ShiftEndedUtc;
                            statistic.Shift = statistic.ShiftMax;
                        }
                    }
                }
                else
                {
                    // Any work status ends the break run and marks the shift as started, so breaks
                    // before the first work status are not counted in Shift.
                    notDrivingTimeInRow = new TimeSpan(0);
                    reset = true;
                    if (se.DriverStatus == (int)DriverStatus.Driving)
                    {
                        // Driving keeps growing past the limit. The crossing time is recorded
                        // once: with DrivingMax 11h, Driving 10h and a 2h drive ending 15:00,
                        // DrivingEndedUtc is 14:00.
                        statistic.Driving += se.Duration;
                        if (!completed)
                        {
                            if (statistic.Driving > statistic.DrivingMax)
                            {
                                statistic.DrivingEndedUtc = se.EndedUtc - (statistic.Driving - statistic.DrivingMax);
                            }
                            
                        }
                    }
                    // Unlike the break branch, work time is not capped here, so Shift can exceed
                    // ShiftMax. A driving end time still unset defaults to the shift end.
                    statistic.Shift += se.Duration;
                    if (!shiftCompleted)
                    {
                        if (statistic.Shift > statistic.ShiftMax)
                        {
                            statistic.ShiftEndedUtc = se.EndedUtc - (statistic.Shift - statistic.ShiftMax);
                            statistic.DrivingEndedUtc = statistic.DrivingEndedUtc ?? statistic.ShiftEndedUtc;
                        }
                    }
                    if (!overtimeHit)
                    {
                        // diff is negative, so BreakNeededAtUtc falls inside this event. With a
                        // limit of 8h, 7h30 already worked and a 1h event ending 12:00, the break
                        // was needed at 11:30.
                        if ((totalDrivingTimeNoBreak + se.Duration).TotalHours > DailyTimeStatistic.DrivingBeforeBreak.TotalHours)
                        {
                            var diff = DailyTimeStatistic.DrivingBeforeBreak - (totalDrivingTimeNoBreak + se.Duration);
                            statistic.BreakNeededAtUtc = se.EndedUtc + diff;
                        }
                    }
                    totalDrivingTimeNoBreak += se.Duration;
                }
            }

            // If there was no 30-minute break, the shift's first event start serves as the last
            // break end. orderedEvents is a deferred query and is sorted again here.
            if (orderedEvents.Any())
            {
                if (statistic.EndOfLastBreakUtc == null)
                {


                    statistic.EndOfLastBreakUtc = orderedEvents.First().DateUtc;

                }
            }

            return statistic;
        }

        /// <summary>
        /// From a collection of log events, will determine shifts, and the status
        /// changes, inside those shifts. Brief Status changes represent the start
        /// of a shift and Driving status starts on duty.
        /// </summary>
        /// <param name="startDate">The start date to get shifts for</param>
        /// <param name="shiftsToGet">The maximum number of shifts to get</param>
        /// <returns>A list of Shifts</returns>
        public List<DriverShift> GetShifts(DateTime startDate, int shiftsToGet = 10)
        {
            // All shifts fit into a single day, So you can determine the shifts based on
            // all of the events that have only happened up to today.
            var currentTime = _timeZoneService.GetCurrentTimeUtc();
            // The window ends at the end of startDate's home day, or now if that is earlier.
            var upperBound = currentTime > startDate.EndOfDay().FromHomeToUtc() ? startDate.EndOfDay().FromHomeToUtc() : currentTime;
            // Get all of the events, in a flat map, from the lower bound to the current time
            var events = GetRelevantStatuses(startDate.StartOfDay().FromHomeToUtc(), upperBound);
            // Sorted newest first, so index 0 is the latest event and each pass below takes the
            // newest remaining shift.
            events = events.OrderByDescending(x => x.Ended).ToList();
            var shifts = new List<DriverShift>();
            // With no events, the caller still gets one empty shift, so First() works.
            if (events.Count == 0)
            {
                shifts.Add(new DriverShift());
                return shifts;
            }

            //for starting shift times
            var lastResetDate = GetLastReset(events, 60 * 10);

            // GetLastReset returns the end of the newest restart status in the qualifying run.
            // Here that is the window's end, so the driver is still resting after a reset and an
            // empty shift is put first.
            if (lastResetDate == upperBound)
            {
                shifts.Add(new DriverShift());
            }

            // Each pass removes the events it assigns, so the loop ends when events run out or the
            // requested count is reached.
            while (events.Any() && (shifts.Count < shiftsToGet))
            {
                var shift = new DriverShift();
                var upperBoundIndex = events.Count - 1;
                const int lowerBoundIndex = 0;

                //this is for when a driver moves from driving to shortbreak/longbreak
                var currentIndex = lowerBoundIndex;
                // Skips the newest break statuses before searching for the next reset. They stay
                // in the shift, because ranges below start at index 0. DutyCycle() builds a new
                // configuration on each call.
                while (DutyCycle().RestartDriverStatuses.Contains((DriverStatus) events[currentIndex].DriverStatus))
                {
                    currentIndex++;
                    if (currentIndex > upperBoundIndex) break;
                }


                // Every remaining event is a break status, so they all form the final shift.
                if (currentIndex == upperBoundIndex + 1)
                {
                    shift.LogEvents.AddRange(events.GetRange(lowerBoundIndex, upperBoundIndex - lowerBoundIndex + 1));
                    shifts.Add(shift);
                    break;
                }
    
                // The reset search starts at the first work status, so the break at the head of
                // the list is not taken as this shift's reset.
                var eventsInRange = events.GetRange(currentIndex, upperBoundIndex - currentIndex + 1);
                var lastIndexResetDate = GetLastReset(eventsInRange, 60 * 10);
                // No 10-hour break remains, so everything left is one shift. Its tail holds the
                // oldest events in newest-first order.
                if (lastIndexResetDate == null)
                {
                    //if there is no off duty time in the remainder of the events, include the remainder of the events
                    shift.LogEvents.AddRange(events.GetRange(lowerBoundIndex, upperBoundIndex - lowerBoundIndex + 1));

                    //make sure there are no short/long breaks at the end of the shift
                    var toRemove = new List<DriverStatuses>();
                    // Walks from the oldest end and removes the break statuses that came before
                    // the shift's first work status.
                    for (var i = shift.LogEvents.Count - 1; i >= 0; i--)
                    {
                        var shiftEvent = shift.LogEvents[i];
                        if (!DutyCycle().RestartDriverStatuses.Contains((DriverStatus) shiftEvent.DriverStatus)) break;
                        toRemove.Add(shiftEvent);
                    }
                                   
                    foreach (var remove in toRemove)
                    {
                        shift.LogEvents.Remove(remove);
                    }

                    shifts.Add(shift);
                    break;
                }

                // The reset time equals the end of the break run, so this matches the event that
                // started when the driver came back on duty, the oldest event of this shift.
                var currentResetEvent =
                    events.FirstOrDefault(x => x.DateUtc == lastIndexResetDate.Value);

                upperBoundIndex = events.IndexOf(currentResetEvent);
                var workingEvents = 
                    events.GetRange(lowerBoundIndex, upperBoundIndex - lowerBoundIndex + 1);
                shift.LogEvents.AddRange(workingEvents);
                // The shift's events are removed so the next pass starts at the break run before
                // it. That run then becomes part of the older shift.
                events.RemoveRange(lowerBoundIndex, upperBoundIndex - lowerBoundIndex + 1);
                shifts.Add(shift);
            }

            return shifts;
        }

        /// <summary>
        /// Gets a chart of information for the logs pertaining to a day and the seven days prior.
        /// </summary>
        /// <param name="forDay">The day to generate the chart</param>
        /// <returns>A collection of rows, which correspond to days</returns>
        public RecapTableOnly GetRecapTableData(DateTime forDay)
        {
            // Uses the logged user's configured duty cycle, not the rule-id factory used by the
            // shift methods.
            var dutyCycle = _loggedUser.DutyCycle;
            forDay = forDay.Date;
            var currentTime = _timeZoneService.GetCurrentTimeUtc();
            //Get the maximum # of days to be included in the chart
            var farthestBackDay = forDay < currentTime.Date ? forDay.AddHours(-dutyCycle.Days.TotalHours) : currentTime.AddHours(-dutyCycle.Days.TotalHours);

            // GetRelevantStatuses only uses this date to find the end of its home day, then looks
            // back five cycle lengths.
            var relevantLogStatuses = GetRelevantStatuses(forDay.FromHomeToUtc(), currentTime);
            
            //Get information about the last reset for the day and to determine the number of
            //days backwards to go for the chart
            DateTime? lastCycleResetTime = GetLastReset(relevantLogStatuses, dutyCycle.RestartTimeOut.TotalMinutes);

            var justUseDays = false;
            // With no reset, or one older than the cycle window, the table covers the whole cycle
            // length in days.
            if (lastCycleResetTime == null || lastCycleResetTime < farthestBackDay)
            {
                lastCycleResetTime = farthestBackDay;
                justUseDays = true;
            }

            var rows = new List<RecapTableRow>();

            // Counts the days, rounded up, from the reset to the end of forDay. A reset at 06:00
            // two days earlier gives about 2.75 days, so three rows: forDay and the two days
            // before it.
            var dayDifference = Math.Ceiling(((forDay.EndOfDay() - lastCycleResetTime.Value)).TotalDays);

            if (justUseDays) dayDifference = dutyCycle.Days.TotalDays;
            //It is guarenteed that the # of rows will be based on the last resetTime
            for (var i = 0; i < dayDifference; i++)
            {
                var curDay = forDay.AddDays(-i);
                rows.Add(new RecapTableRow
                {
                    TimeSpan = GetCycleTimeForDate(curDay, currentTime, dutyCycle),
                    Date = curDay
                });
            }

            //If no rows were added the statistics should show all zeros for the current day.
            if (rows.Count == 0)
            {
                // This placeholder is needed because PopulateRecapTableSummary reads the last row
                // as today and would fail on an empty list.
                rows.Add(new RecapTableRow
                {
                    Date = forDay,
                    TimeSpan = new TimeSpan(0)
                });
            }

            // Ascending order puts forDay last, which is where PopulateRecapTableSummary expects
            // the today row.
            rows = rows.OrderBy(x => x.Date).ToList();
            // Summed before the summary rows are appended, so only the per-day rows count toward
            // the cycle.
            var hoursInCycle = new TimeSpan(rows.Sum(x => x.TimeSpan.Ticks));
            PopulateRecapTableSummary(rows, dutyCycle);
            // The summary rows are found by their exact text, so any change to the strings in
            // PopulateRecapTableSummary must be matched here. The total row is matched with
            // Contains because its text includes the day count.
            var totalRow =
                rows.First(x => x.RowText != null && x.RowText.Contains("Total Hours Last"));
            var recapTableOnly = new RecapTableOnly
            {
                DutyCycle = dutyCycle,
                ForDay = forDay,
                LastCycleResetTime = lastCycleResetTime,
                RemainingCycleHours = dutyCycle.CycleHours - hoursInCycle,
                RecapTableRows = rows,
                HoursAvailableToday =
                    rows.First(x => x.RowText == "Hours Available Today").TimeSpan,
                HoursWorkedToday = rows.First(x => x.RowText == "Hours Used Today").TimeSpan,
                TotalHoursNotIncludingToday = totalRow.TimeSpan
            };

            // A cycle end time is looked up only when the cycle hours are already overspent.
            if (recapTableOnly.RemainingCycleHours.TotalMinutes < 0)
            {
                recapTableOnly.CycleEndedTimeUtc = FindCycleEndedTime(relevantLogStatuses, lastCycleResetTime.Value, dutyCycle);
            }

            return recapTableOnly;
        }

        /// <summary>
        /// Returns the UTC moment the cycle limit was reached after the reset, or null if work
        /// since the reset never reaches CycleHours.
        /// </summary>
        private DateTime? FindCycleEndedTime(List<DriverStatuses> relevantStatuses, DateTime lastCycleReset, DutyCycle dutyCycle)
        {
            // Keeps statuses still running after the reset. One that began before the reset counts
            // its full duration.
            relevantStatuses = relevantStatuses.Where(x => x.EndedUtc > lastCycleReset).OrderBy(s => s.DateUtc).ToList();
            var totalTimeWorked = new TimeSpan(0);
            foreach (var status in relevantStatuses)
            {
                if (!dutyCycle.RestartDriverStatuses.Contains((DriverStatus) status.DriverStatus))
                {
                 
                    // With CycleHours 70h, 68h worked, and a 3h status starting 08:00, the limit
                    // was hit at 10:00.
                    if ((totalTimeWorked + status.Duration) >= dutyCycle.CycleHours)
                    {
                        var minRemain = dutyCycle.CycleHours - totalTimeWorked;
                        return status.DateUtc + minRemain;
                    }
                   
                    totalTimeWorked += status.Duration;
                }
            }

            return null;
        }
        /// <summary>
        /// Expects date rows sorted oldest first with today last, and appends the summary rows,
        /// which carry no Date, to the same list.
        /// </summary>
        private static void PopulateRecapTableSummary(List<RecapTableRow> rows, DutyCycle dutyCycle)
        {
            var tempRows = new List<RecapTableRow>(rows);
            // The copy lets today's row be left out of the total without changing the caller's
            // list.
            var hoursUsedToday = tempRows.Last().TimeSpan;

            //Remove the 'today' row from this calculation
            tempRows.Remove(tempRows.Last());

            var numDays = tempRows.Count;
            var totalHours = new TimeSpan(tempRows.Sum(x => x.TimeSpan.Ticks));

            rows.Add(new RecapTableRow
            {
                RowText = String.Format("Total Hours Last {0}", numDays == 1 ? "" + numDays + " Day" : "" + numDays + " Days"),
                TimeSpan = totalHours
            });

            var resolvedHoursAvailable = dutyCycle.CycleHours - totalHours;
            // Clamped between zero and OnDutyLimit. With CycleHours 70h, OnDutyLimit 14h, 65h
            // total and 3h used today: 5h available, 2h left, and 2h available tomorrow.
            var hoursAvailableToday = new TimeSpan(Math.Max(0, Math.Min(resolvedHoursAvailable.Ticks, dutyCycle.OnDutyLimit.Ticks)));
            rows.Add(new RecapTableRow
            {
                RowText = "Hours Available Today",
                TimeSpan = hoursAvailableToday
            });

            rows.Add(new RecapTableRow
            {
                RowText = "Hours Used Today",
                TimeSpan = hoursUsedToday
            });

            rows.Add(new RecapTableRow
            {
                RowText = "Hours Left Today",
                TimeSpan = new TimeSpan(Math.Max(0, (hoursAvailableToday - hoursUsedToday).Ticks))
            });

            // Tomorrow also subtracts today's usage, clamped the same way as today.
            rows.Add(new RecapTableRow
            {
                RowText = "Hours Available Tomorrow",
                TimeSpan =
                    new TimeSpan(Math.Max(0, Math.Min(dutyCycle.OnDutyLimit.Ticks, (dutyCycle.CycleHours - totalHours - hoursUsedToday).Ticks)))
            });
        }

        /// <summary>
        /// The logic for the count of hours on duty for a particular day
        /// </summary>
        private TimeSpan GetCycleTimeForDate(DateTime date, DateTime currentTime, DutyCycle dutyCycle)
        {
            //Get the difference of the upperbound and the lower bound (if it is the current day it is up to current time
            var localCurrentTime = currentTime.FromUtcToHome();
            // For today the day is measured up to now; for past days, up to the end of the day.
            var untilTime = localCurrentTime < date.EndOfDay() ? localCurrentTime : date.EndOfDay();
            //Get all of the relevant statuses from the date (inc.) - today (exc.)
            var relevant = GetRelevantStatuses(date.FromHomeToUtc(), untilTime.FromHomeToUtc());
            date = date.Date;
            var toReturn = new TimeSpan(0);

            // Keeps only statuses still running at midnight, then clips them to this day. The
            // objects are new from GetRelevantStatuses, so the changes do not reach other callers.
            relevant.RemoveAll(x => x.Ended < date);
            foreach (var status in relevant)
            {
                if (status.Date < date)
                {
                    status.Date = date;
                    status.DateUtc = date.FromHomeToUtc();
                }
                // The UTC end, which is what the sum uses, is cut to untilTime, so an open status
                // on today counts only up to now.
                if (status.Ended > date.EndOfDay())
                {
                    status.Ended = untilTime.EndOfDay();
                    status.EndedUtc = untilTime.FromHomeToUtc();
                }
            }
            relevant = relevant.OrderBy(x => x.Date).ToList();
            foreach (var status in relevant)
            {
                // Only work statuses add to the daily total. Restart statuses are skipped.
                var ignore = dutyCycle.RestartDriverStatuses.Contains((DriverStatus) status.DriverStatus);
                if (ignore) continue;
                var start = status.DateUtc;
                var end = status.EndedUtc;
                var diff = end - start;
                toReturn += diff;
            }
            return toReturn;
        }

        /// <summary>
        /// Starting from the first status, count towards the last statute and break when you reach
        /// off duty > 10 hours. Then the cycle reset is set to the startdate of the off duty
        /// </summary>
        private DateTime? GetLastReset(List<DriverStatuses> statuses, double consecutiveMinutesOff)
        {
            // Restart statuses come from the logged user's configuration, even when called from
            // GetShifts.
            var config = _loggedUser.DutyCycle;
            // Walks from the newest status back in time, so the first off-duty run long enough
            // wins.
            statuses = statuses.OrderByDescending(x => x.Date).ToList();

            double minOffDuty = 0;
            DriverStatuses lastStatus = null;
            foreach (var status in statuses)
            {
                var isRestartStatus = config.RestartDriverStatuses.Contains((DriverStatus)status.DriverStatus);
                if (!isRestartStatus)
                {
                    lastStatus = status;
                    minOffDuty = 0;
                    continue;
                }

                minOffDuty += status.Duration.TotalMinutes;

                // With OffDuty 4h, then Sleeper 7h, then Driving (newest first), the run reaches
                // 11h at Sleeper, and the end of the 4h OffDuty status is returned.
                if (minOffDuty >= consecutiveMinutesOff)
                {
                    if (lastStatus != null && config.RestartDriverStatuses.Contains((DriverStatus)lastStatus.DriverStatus))
                    {
                        return lastStatus.DateUtc + lastStatus.Duration;
                    }
                    return status.DateUtc + status.Duration;
                }

                // Keeps the newest restart status of the current run, so the result is the moment
                // that run ended.
                if (lastStatus == null || !config.RestartDriverStatuses.Contains((DriverStatus)lastStatus.DriverStatus))
                {
                    lastStatus = status;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds intervals newest first, each ending where the next newer event starts. forDay is
        /// only used to find the end of its home day.
        /// </summary>
        public List<DriverStatuses> GetRelevantStatuses(DateTime forDay, DateTime upperBound)
        {
            var toReturn = new List<DriverStatuses>();
            var events = _logEventDataAccess.SelectAll().OrderByDescending(x => x.Started);
            var dutyCycle = _loggedUser.DutyCycle;
            forDay = forDay.FromUtcToHome().EndOfDay().FromHomeToUtc();
            upperBound = forDay > upperBound ? upperBound : forDay;
            // The lookback covers five duty-cycle lengths before the upper bound.
            var lowerBound = upperBound.AddHours(-dutyCycle.Days.TotalHours * 5);
            LogEvent lastEvent = null;
            foreach (var le in events)
            {
                // Events after the bound are not returned, but the latest one still sets the end
                // of the newest included status.
                if (le.Started > upperBound)
                {
                    lastEvent = le;
                    continue;
                }
                var to = lastEvent == null ? upperBound : lastEvent.Started;
                var ds = new DriverStatuses
                {
                    Date = le.Started.FromUtcToHome(),
                    DateUtc = le.Started,
                    City = le.City,
                    State = le.State,
                    Id = le.Id,
                    EndedUtc = to,
                    Ended = to.FromUtcToHome(),
                    DriverStatus = le.Status
                };

                if (ds.Ended < lowerBound)
                {
                    break;
                }

                // Statuses under a minute are dropped without updating lastEvent. For events at
                // 08:00, 09:00 and 09:00:30, the 30-second one is dropped and 08:00 runs to
                // 09:00:30.
                if (ds.Duration.TotalMinutes < 1) continue;
                toReturn.Add(ds);
                lastEvent = le;
                // Stops once an event starting at or before the lower bound has been added.
                if (lastEvent.Started <= lowerBound)
                {
                    break;
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Builds the duty cycle from the user's rule id through the factory; the shift methods use
        /// this one.
        /// </summary>
        private DutyCycle DutyCycle()
        {
            var cycleType = (DutyCycleType) _loggedUser.User.DutyCycleRuleId;
            var dutyCycle = DriverDutyConfig.DutyCycleFactory(cycleType);
            return dutyCycle;
        }
    }
}
