/*
 * Recap rows plus cycle totals for one day. The constructor gives an empty, non-null row list and
 * zero TimeSpans, and leaves DutyCycle null and ForDay at DateTime.MinValue.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using System;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Entities
{
    public class RecapTableOnly
    {
        public RecapTableOnly()
        {
            RecapTableRows = new List<RecapTableRow>();
            RemainingCycleHours = new TimeSpan();
            LastCycleResetTime = null;
            CycleEndedTimeUtc = null;
            HoursAvailableToday = new TimeSpan();
            HoursWorkedToday = new TimeSpan();
            TotalHoursNotIncludingToday = new TimeSpan();
        }

        public DateTime ForDay { get; set; }

        /// <summary>
        /// Starts as an empty List, so callers can add rows without a null check unless it is
        /// replaced.
        /// </summary>
        public IList<RecapTableRow> RecapTableRows { get; set; }

        public DateTime? LastCycleResetTime { get; set; }

        public DutyCycle DutyCycle { get; set; }

        public TimeSpan RemainingCycleHours { get; set; }

        public DateTime? CycleEndedTimeUtc { get; set; }

        public TimeSpan HoursAvailableToday { get; set; }

        public TimeSpan HoursWorkedToday { get; set; }

        public TimeSpan TotalHoursNotIncludingToday { get; set; }
    }
}
