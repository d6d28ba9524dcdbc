// Stand-in for the Android app's local notifications (INotificationManager): reminders are timers that write
// their message when due; a new duty status replaces them with reminders from the current hours of service.
namespace Stubs.Platform
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    using TELLALIX.Mobile.Core.BusinessLayer;
    using TELLALIX.Mobile.Core.Entities.Enums;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class NotificationManager : INotificationManager
    {
        private static readonly TimeSpan BreakReminderAfter = TimeSpan.FromHours(6);

        private readonly IRecapTable _recapTable;
        private readonly TextWriter _output;
        private readonly List<Timer> _timers = new List<Timer>();

        /// <param name="recapTable">The hours of service of the logged user.</param>
        /// <param name="output">Where the notifications are written.</param>
        public NotificationManager(IRecapTable recapTable, TextWriter output)
        {
            _recapTable = recapTable;
            _output = output;
        }

        public void ScheduleDrivingNotification(int remainingDrivingMinutes)
        {
            Schedule(TimeSpan.FromMinutes(remainingDrivingMinutes), "Your driving time is used up.");
        }

        public void ScheduleShiftNotification(int remainingShiftMinutes)
        {
            Schedule(TimeSpan.FromMinutes(remainingShiftMinutes), "Your on-duty time for this shift is used up.");
        }

        /// <param name="sixHoursFromLastBreak">The time of the reminder, in UTC.</param>
        public void ScheduleBreakNotifications(DateTime sixHoursFromLastBreak)
        {
            Schedule(sixHoursFromLastBreak - DateTime.UtcNow, "6 hours since your last break: plan a 30-minute break.");
        }

        public void CancelNotifications()
        {
            lock (_timers)
            {
                _timers.ForEach(timer => timer.Dispose());
                _timers.Clear();
            }
        }

        public void ScheduleNotifications(DriverStatus newStatus)
        {
            CancelNotifications();
            if (newStatus != DriverStatus.Driving && newStatus != DriverStatus.OnDuty)
            {
                return;
            }
            var statistic = _recapTable.GetCurrentTimeStatistic();
            if (newStatus == DriverStatus.Driving)
            {
                ScheduleDrivingNotification((int)statistic.DrivingLeft.TotalMinutes);
            }
            ScheduleShiftNotification((int)statistic.ShiftLeft.TotalMinutes);
            if (statistic.EndOfLastBreakUtc != null)
            {
                ScheduleBreakNotifications(statistic.EndOfLastBreakUtc.Value + BreakReminderAfter);
            }
        }

        private void Schedule(TimeSpan dueIn, string message)
        {
            lock (_timers)
            {
                _timers.Add(new Timer(_ => _output.WriteLine($"[notification] {message}"), null,
                    dueIn < TimeSpan.Zero ? TimeSpan.Zero : dueIn, Timeout.InfiniteTimeSpan));
            }
        }
    }
}
