using System;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// Driving, shift and break time of one driver shift against the limits of its duty cycle.
    /// </summary>
    public class DailyTimeStatistic
    {
        /// <summary>
        /// Driving allowed before a 30 minutes break is needed.
        /// </summary>
        public static readonly TimeSpan DrivingBeforeBreak = TimeSpan.FromHours(8);

        public DutyCycle DutyCycle { get; set; }

        public TimeSpan Driving { get; set; }

        public TimeSpan DrivingMax { get; set; }

        public TimeSpan DrivingLeft
        {
            get { return DrivingMax - Driving; }
        }

        public TimeSpan Shift { get; set; }

        public TimeSpan ShiftMax { get; set; }

        public TimeSpan ShiftLeft
        {
            get { return ShiftMax - Shift; }
        }

        public TimeSpan TimeSinceLastBreak { get; set; }

        public TimeSpan TimeUntilNextBreak
        {
            get { return DrivingBeforeBreak - TimeSinceLastBreak; }
        }

        public DateTime? EndOfLastBreakUtc { get; set; }

        public DateTime? DrivingEndedUtc { get; set; }

        public DateTime? ShiftEndedUtc { get; set; }

        public DateTime? BreakNeededAtUtc { get; set; }
    }
}
