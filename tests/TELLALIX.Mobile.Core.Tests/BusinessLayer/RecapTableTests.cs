/*
 * Checks the recap, the current shift statistics and the log audit on driver logs kept in a SQLite
 * file, each at a fixed moment of the home terminal's clock. Events are given in home time and
 * stored in UTC, so _home must hold the right zone when they are added. Recap then writes them to
 * the store, registers a fixed-clock time zone service in the Mvx container and builds the
 * RecapTable for a user with the chosen duty cycle. Day rows of the recap are the rows whose
 * RowText is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Stubs.Platform;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.BusinessLayer
{
    /// <summary>
    /// Hours of service: the duty cycle rules of the recap, the dashboard and the log audit, on logs kept in the local store.
    /// </summary>
    [Collection("Mvx container")]
    public class RecapTableTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own fresh file as the SQLite store. Dispose removes it,
        /// together with the .config folder that the audit test hands to the configuration service.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();
        private readonly List<LogEvent> _log = new List<LogEvent>();
        /// <summary>
        /// Not readonly: a test may set another zone, which Event and Recap read when they run.
        /// </summary>
        private TimeZoneInfo _home = TimeZoneInfo.FindSystemTimeZoneById("US/Eastern");

        public void Dispose()
        {
            File.Delete(_file);
            if (Directory.Exists(_file + ".config")) Directory.Delete(_file + ".config", true);
        }

        private void Event(DriverStatus status, int month, int day, int hour, int minute = 0)
        {
            var home = new DateTime(2026, month, day, hour, minute, 0);
            // Ids run from 1 in the order added. The start is converted to UTC with the zone in
            // _home at the time of the call, and a status lasts until the next event starts.
            _log.Add(new LogEvent { Id = _log.Count + 1, Status = (int)status, Started = TimeZoneInfo.ConvertTimeToUtc(home, _home) });
        }

        private void WorkDays(int firstDay, int lastDay)
        {
            for (var day = firstDay; day <= lastDay; day++)
            {
                // Day numbers run on past the month end: day 31 becomes the first day of the next
                // month. So WorkDays(26, 31) gives six ten-hour days, 08:00 to 18:00, ending on
                // that day.
                Event(DriverStatus.OnDuty, day > 30 ? 12 : 11, day > 30 ? day - 30 : day, 8);
                Event(DriverStatus.OffDuty, day > 30 ? 12 : 11, day > 30 ? day - 30 : day, 18);
            }
        }

        private RecapTable Recap(DateTime homeNow, DutyCycleType cycle = DutyCycleType.Us70H8D)
        {
            var events = new LogEventDataAccess(new SQLiteConnectionFactory(_file));
            // The store must hold every event before the RecapTable reads it, so all Event calls
            // come before Recap.
            events.InsertAll(_log, false);
            var timeZoneService = new FixedTimeZoneService(_home.Id, TimeZoneInfo.ConvertTimeToUtc(homeNow, _home));
            // Registered in the container as well as passed in, since the audit test resolves it
            // from there.
            Mvx.RegisterSingleton<ITimeZoneService>(timeZoneService);
            var loggedUser = new LoggedUser(null, null) { User = new User { Id = 1, DutyCycleRuleId = (int)cycle } };
            return new RecapTable(loggedUser, timeZoneService, events);
        }

        private DateTime Utc(int month, int day, int hour)
        {
            return TimeZoneInfo.ConvertTimeToUtc(new DateTime(2026, month, day, hour, 0, 0), _home);
        }

        [Fact]
        public void ShiftAfterTenHoursOffCountsDrivingShiftAndBreakTimeLeft()
        {
            Event(DriverStatus.Driving, 11, 30, 8);
            Event(DriverStatus.OffDuty, 11, 30, 18);
            Event(DriverStatus.OnDuty, 12, 1, 6);
            Event(DriverStatus.Driving, 12, 1, 7);
            Event(DriverStatus.OffDuty, 12, 1, 11);
            Event(DriverStatus.Driving, 12, 1, 11, 30);

            // Twelve hours off before 06:00 start a new shift. At 14:00 driving is 4 + 2.5 = 6.5
            // of 11 hours, and the shift has run 8 of 14 hours. The half hour off at 11:00
            // restarts the break clock, leaving 8 - 2.5 = 5.5 hours before the next break.
            var stats = Recap(new DateTime(2026, 12, 1, 14, 0, 0)).GetCurrentTimeStatistic();

            Assert.Equal(TimeSpan.FromHours(4.5), stats.DrivingLeft);
            Assert.Equal(TimeSpan.FromHours(6), stats.ShiftLeft);
            Assert.Equal(TimeSpan.FromHours(5.5), stats.TimeUntilNextBreak);
            Assert.Null(stats.DrivingEndedUtc);
            Assert.Null(stats.BreakNeededAtUtc);
            Assert.Equal(TimeSpan.FromHours(11), stats.DrivingMax);
            Assert.Equal(TimeSpan.FromHours(14), stats.ShiftMax);
        }

        [Fact]
        public void TwelveHoursDrivingOverrunsTheDrivingLimitAndMissesTheBreak()
        {
            Event(DriverStatus.OffDuty, 11, 30, 17);
            Event(DriverStatus.Driving, 12, 1, 5);
            Event(DriverStatus.OffDuty, 12, 1, 17);

            var stats = Recap(new DateTime(2026, 12, 1, 18, 0, 0)).GetCurrentTimeStatistic();

            // Twelve hours of driving from 05:00 reach the 11-hour limit at 16:00 and the 8-hour
            // break limit at 13:00, leaving -1 hour of driving. The shift has run 13 of 14 hours.
            Assert.Equal(TimeSpan.FromHours(-1), stats.DrivingLeft);
            Assert.Equal(Utc(12, 1, 16), stats.DrivingEndedUtc);
            Assert.Equal(Utc(12, 1, 13), stats.BreakNeededAtUtc);
            Assert.Equal(TimeSpan.FromHours(1), stats.ShiftLeft);
            Assert.Null(stats.ShiftEndedUtc);
            // off duty since 17:00: the break clock starts again
            Assert.Equal(TimeSpan.FromHours(8), stats.TimeUntilNextBreak);
        }

        [Theory]
        [InlineData(DutyCycleType.Us70H8D, 8, 10, 14, 10)]
        [InlineData(DutyCycleType.Us60H7D, 7, 0, 10, 0)]
        public void RecapOfSixTenHourDaysCountsTheDaysOfTheCycle(DutyCycleType cycle, int days, int remaining,
            int availableToday, int availableTomorrow)
        {
            WorkDays(26, 31);

            // There are 50 hours before today and 10 today. The 70-hour cycle shows eight days and
            // leaves 70 - 60 = 10 hours; 20 remain at the day's start, yet today shows 14. The
            // 60-hour cycle shows seven days and leaves 0.
            var recap = Recap(new DateTime(2026, 12, 1, 20, 0, 0), cycle).GetRecapTableData(new DateTime(2026, 12, 1));

            var dayRows = recap.RecapTableRows.Where(r => r.RowText == null).ToList();
            Assert.Equal(days, dayRows.Count);
            Assert.Equal(new DateTime(2026, 12, 1), dayRows.Last().Date);
            Assert.All(dayRows.Take(days - 6), r => Assert.Equal(TimeSpan.Zero, r.TimeSpan));
            Assert.All(dayRows.Skip(days - 6), r => Assert.Equal(TimeSpan.FromHours(10), r.TimeSpan));
            Assert.Equal(TimeSpan.FromHours(remaining), recap.RemainingCycleHours);
            Assert.Equal(TimeSpan.FromHours(50), recap.TotalHoursNotIncludingToday);
            Assert.Equal(TimeSpan.FromHours(availableToday), recap.HoursAvailableToday);
            Assert.Equal(TimeSpan.FromHours(10), recap.HoursWorkedToday);
            Assert.Equal(TimeSpan.FromHours(availableTomorrow),
                recap.RecapTableRows.Single(r => r.RowText == "Hours Available Tomorrow").TimeSpan);
            // A remaining total of exactly zero, as in the 60-hour case, leaves this unset.
            Assert.Null(recap.CycleEndedTimeUtc);
        }

        [Fact]
        public void SeventyHoursInEightDaysEndsTheCycleWhenTheSeventiethHourIsWorked()
        {
            WorkDays(24, 31);

            var recap = Recap(new DateTime(2026, 12, 1, 20, 0, 0)).GetRecapTableData(new DateTime(2026, 12, 1));

            Assert.Equal(TimeSpan.FromHours(-10), recap.RemainingCycleHours);
            // Eight ten-hour days give 80 hours, 10 over the limit. The seventieth hour is worked
            // at 18:00 of the seventh day, the day before today.
            Assert.Equal(Utc(11, 30, 18), recap.CycleEndedTimeUtc);
            Assert.Equal(TimeSpan.Zero, recap.HoursAvailableToday);
        }

        [Fact]
        public void ThirtyFourHoursOffRestartsTheCycle()
        {
            WorkDays(26, 28);
            // The missing day leaves 38 hours off, from 18:00 two days back to 08:00 the day
            // before, more than the 34 that restart the cycle. Only the two days since then count,
            // so 70 - 20 = 50 hours remain.
            WorkDays(30, 31);

            var recap = Recap(new DateTime(2026, 12, 1, 20, 0, 0)).GetRecapTableData(new DateTime(2026, 12, 1));

            Assert.Equal(Utc(11, 30, 8), recap.LastCycleResetTime);
            Assert.Equal(new[] { new DateTime(2026, 11, 30), new DateTime(2026, 12, 1) },
                recap.RecapTableRows.Where(r => r.RowText == null).Select(r => r.Date));
            Assert.Equal(TimeSpan.FromHours(50), recap.RemainingCycleHours);
            Assert.Equal(TimeSpan.FromHours(14), recap.HoursAvailableToday);
        }

        [Theory]
        [InlineData("US/Eastern", "02:00", "02:00")]
        [InlineData("US/Pacific", "04:00", "00:00")]
        public void DaysOfTheRecapAreDaysOfTheHomeTerminal(string homeTimeZone, string firstDay, string secondDay)
        {
            var utcStart = new DateTime(2026, 12, 1, 3, 0, 0, DateTimeKind.Utc);
            _log.Add(new LogEvent { Id = 1, Status = (int)DriverStatus.OffDuty, Started = utcStart.AddHours(-12) });
            _log.Add(new LogEvent { Id = 2, Status = (int)DriverStatus.OnDuty, Started = utcStart });
            _log.Add(new LogEvent { Id = 3, Status = (int)DriverStatus.OffDuty, Started = utcStart.AddHours(4) });
            // The events stay fixed in UTC and only the home zone changes. On duty from 03:00 to
            // 07:00 UTC is 22:00 to 02:00 in Eastern winter time (UTC-5), two hours on each day.
            // In Pacific time (UTC-8) it is 19:00 to 23:00, all on the first day.
            _home = TimeZoneInfo.FindSystemTimeZoneById(homeTimeZone);

            var recap = Recap(new DateTime(2026, 12, 1, 12, 0, 0)).GetRecapTableData(new DateTime(2026, 12, 1));

            var rows = recap.RecapTableRows.Where(r => r.RowText == null).ToDictionary(r => r.Date, r => r.TimeSpanString);
            Assert.Equal(firstDay, rows[new DateTime(2026, 11, 30)]);
            Assert.Equal(secondDay, rows[new DateTime(2026, 12, 1)]);
        }

        [Fact]
        public void AHomeTerminalAheadOfUtcCountsTheEventsOfItsOwnDay()
        {
            _home = TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo");
            Event(DriverStatus.OffDuty, 11, 30, 18);
            Event(DriverStatus.Driving, 12, 1, 20);

            var recapTable = Recap(new DateTime(2026, 12, 2, 1, 0, 0)); // at home after midnight, in UTC still Dec 1

            // Tokyo is nine hours ahead, so only the hour since home midnight is today's work.
            // Driving since 20:00 the day before is 5 hours, leaving 6 of 11.
            Assert.Equal(TimeSpan.FromHours(1), recapTable.GetRecapTableData(new DateTime(2026, 12, 2)).HoursWorkedToday);
            Assert.Equal(TimeSpan.FromHours(6), recapTable.GetCurrentTimeStatistic().DrivingLeft);
        }

        [Fact]
        public async Task TheLogAuditIsDoneWhenItsTaskIs()
        {
            Event(DriverStatus.OffDuty, 11, 30, 17);
            Event(DriverStatus.Driving, 12, 1, 5);
            Event(DriverStatus.OffDuty, 12, 1, 17);
            var recapTable = Recap(new DateTime(2026, 12, 1, 18, 0, 0));
            // These are the same twelve hours of driving as the overrun test. The user and a
            // configuration service are registered in the container before the audit is built, and
            // the audit gets the time zone service that Recap registered.
            var loggedUser = new LoggedUser(null, null) { User = new User { Id = 1, DutyCycleRuleId = (int)DutyCycleType.Us70H8D } };
            Mvx.RegisterSingleton<ILoggedUser>(loggedUser);
            Mvx.RegisterSingleton<IAppConfigurationService>(new AppConfigurationService(_file + ".config", 1));
            var audit = new LogAuditErrorService(recapTable, Mvx.Resolve<ITimeZoneService>(), null, loggedUser);

            await audit.CheckForErrorsAsync();

            // The flag is read straight after the await, with no polling.
            Assert.True(audit.HasErrorsInLast14Days); // twelve hours of driving today
        }

        [Fact]
        public void TheDayClocksSpringForwardHasTwentyThreeHours()
        {
            // On duty from 22:00 two days back to 02:00 today spans the whole day the clocks
            // spring forward in US/Eastern, a day of only 23 hours.
            Event(DriverStatus.OnDuty, 3, 7, 22);
            Event(DriverStatus.OffDuty, 3, 9, 2);

            var recap = Recap(new DateTime(2026, 3, 9, 12, 0, 0)).GetRecapTableData(new DateTime(2026, 3, 9));

            var dayOfChange = recap.RecapTableRows.Single(r => r.RowText == null && r.Date == new DateTime(2026, 3, 8));
            Assert.Equal("23:00", dayOfChange.TimeSpanString);
        }
    }
}
