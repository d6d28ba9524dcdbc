/*
 * Holds computed recap values for one day: remaining cycle, drive and shift time, time until a
 * break, hours gained tomorrow and in two days, and optional end times.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using System;

namespace TELLALIX.Mobile.Core.Entities
{
    public class RecapTableData
    {
        /// <summary>
        /// Sets every TimeSpan to zero and every end time to null. DutyCycle stays null and ForDay
        /// stays DateTime.MinValue until they are assigned.
        /// </summary>
        public RecapTableData()
        {
            LastCycleResetTime = null;
            RemainingCycleHours = new TimeSpan();
            GainedTomorrowHours = new TimeSpan();
            GainedInTwoDaysHours = new TimeSpan();
            DriveTimeRemaining = new TimeSpan();
            ShiftTimeRemaining = new TimeSpan();
            TimeUntilBreak = new TimeSpan();
            ShiftEnded = null;
            DrivingEnded = null;
            CycleEnded = null;
        }

        /// <summary>
        /// Nullable, so a missing reset time is kept as null rather than as a default date.
        /// </summary>
        public DateTime? LastCycleResetTime { get; set; }

        public DutyCycle DutyCycle { get; set; }

        public TimeSpan RemainingCycleHours { get; set; }

        public TimeSpan GainedTomorrowHours { get; set; }

        public TimeSpan GainedInTwoDaysHours { get; set; }

        public TimeSpan DriveTimeRemaining { get; set; }

        public TimeSpan ShiftTimeRemaining { get; set; }

        public TimeSpan TimeUntilBreak { get; set; }

        public DateTime? ShiftEnded { get; set; }

        public DateTime? DrivingEnded { get; set; }

        public DateTime? CycleEnded { get; set; }

        public DateTime ForDay { get; set; }
    }
}
