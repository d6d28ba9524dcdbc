/*
 * Local notification scheduling: driving and shift limits take remaining minutes, breaks take a
 * DateTime, status changes reschedule, and CancelNotifications clears them.
 */
using System;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface INotificationManager
    {
        void ScheduleDrivingNotification(int remainingDrivingMinutes);

        void ScheduleShiftNotification(int remainingShiftMinutes);

        void ScheduleBreakNotifications(DateTime sixHoursFromLastBreak);

        void CancelNotifications();

        void ScheduleNotifications(DriverStatus newStatus);
    }
}
