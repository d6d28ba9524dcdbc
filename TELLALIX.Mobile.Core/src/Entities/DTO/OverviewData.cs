/*
 * Carries when the last rest ended and how many minutes have been driven since.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class OverviewData
    {
        public DateTime LastRestEndTime { get; set; }

        public int MinutesDrivingFromLastRest { get; set; }
    }
}
