/*
 * Mutable time totals for the four duty states: on duty, driving, off duty and sleeper.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities
{
    public class DutyTime
    {
        /// <summary>
        /// new TimeSpan(0) equals TimeSpan.Zero, so every total starts empty.
        /// </summary>
        TimeSpan _onDuty = new TimeSpan(0);
        TimeSpan _driving = new TimeSpan(0);
        TimeSpan _offDuty = new TimeSpan(0);
        TimeSpan _sleeper = new TimeSpan(0);

        public TimeSpan OnDuty
        {
            get { return _onDuty; }
            set { _onDuty = value; }
        }

        public TimeSpan Driving
        {
            get { return _driving; }
            set { _driving = value; }
        }

        public TimeSpan OffDuty
        {
            get { return _offDuty; }
            set { _offDuty = value; }
        }

        public TimeSpan Sleeper
        {
            get { return _sleeper; }
            set { _sleeper = value; }
        }
    }
}
