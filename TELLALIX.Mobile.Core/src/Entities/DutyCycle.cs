/*
 * Fixed set of limits for a duty cycle, built from whole hours, days and minutes that the
 * constructor turns into TimeSpans. Every value is read-only after construction and is exposed
 * through getter properties.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.Entities
{
    public class DutyCycle
    {
        readonly TimeSpan _restartTimeOut;
        readonly TimeSpan _drivingLimit;
        readonly TimeSpan _onDutyLimit;
        readonly TimeSpan _cycleHours;
        readonly TimeSpan _days;
        readonly DutyCycleType _dutyCycleType;
        readonly IEnumerable<DriverStatus> _restartDriverStatuses;

        public DutyCycle(int hours, int days, int drivingLimitMinutes, int onDutyLimitMinutes, int restartTimeoutMinutes,
            IEnumerable<DriverStatus> restartDriverStatuses, DutyCycleType dutyCycleType)
        {
            // Hours go into the hours slot, and TimeSpan carries any overflow, so 70 becomes 2
            // days 22 hours with TotalHours 70.
            _cycleHours = new TimeSpan(0, hours, 0, 0);
            _days = new TimeSpan(days, 0, 0, 0);
            // The three limits are given in minutes, so 660 gives an 11-hour TimeSpan.
            _drivingLimit = new TimeSpan(0, 0, drivingLimitMinutes, 0);
            _onDutyLimit = new TimeSpan(0, 0, onDutyLimitMinutes, 0);
            _restartTimeOut = new TimeSpan(0, 0, restartTimeoutMinutes, 0);
            // The caller's enumerable is stored as a reference, not copied.
            _restartDriverStatuses = restartDriverStatuses;
            _dutyCycleType = dutyCycleType;
        }

        public TimeSpan CycleHours
        {
            get { return _cycleHours; }
        }

        public TimeSpan Days
        {
            get { return _days; }
        }

        public TimeSpan DrivingLimit
        {
            get { return _drivingLimit; }
        }

        public TimeSpan OnDutyLimit
        {
            get { return _onDutyLimit; }
        }

        public TimeSpan RestartTimeOut
        {
            get { return _restartTimeOut; }
        }

        public IEnumerable<DriverStatus> RestartDriverStatuses
        {
            get { return _restartDriverStatuses; }
        }

        public DutyCycleType DutyCycleType
        {
            get { return _dutyCycleType; }
        }

        public override string ToString()
        {
            // For 70 hours over 8 days this gives "US 70hr/8day". TotalHours is a double, so a
            // fractional value would print its decimals.
            var result = $"US {_cycleHours.TotalHours}hr/{_days.TotalDays}day";
            return result;
        }
    }
}
