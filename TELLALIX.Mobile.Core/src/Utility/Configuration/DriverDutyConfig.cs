using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Hours of service limits of the duty cycles a driver can choose.
    /// </summary>
    public static class DriverDutyConfig
    {
        /// <summary>
        /// Driving allowed in one shift: 11 hours.
        /// </summary>
        public const int DrivingLimitMinutes = 11 * 60;

        /// <summary>
        /// On-duty window of one shift: 14 hours.
        /// </summary>
        public const int OnDutyLimitMinutes = 14 * 60;

        /// <summary>
        /// Consecutive off duty or sleeper time that restarts the cycle: 34 hours.
        /// </summary>
        public const int RestartTimeoutMinutes = 34 * 60;

        /// <summary>
        /// Statuses that count as rest.
        /// </summary>
        public static readonly DriverStatus[] RestartDriverStatuses = { DriverStatus.OffDuty, DriverStatus.Sleeper };

        /// <summary>
        /// Produces the duty cycle of the given type; US 60 hours / 7 days unless US 70 hours / 8 days is chosen.
        /// </summary>
        public static DutyCycle DutyCycleFactory(DutyCycleType dutyCycleType)
        {
            switch (dutyCycleType)
            {
                case DutyCycleType.Us70H8D:
                    return new DutyCycle(70, 8, DrivingLimitMinutes, OnDutyLimitMinutes, RestartTimeoutMinutes,
                        RestartDriverStatuses, DutyCycleType.Us70H8D);
                default:
                    return new DutyCycle(60, 7, DrivingLimitMinutes, OnDutyLimitMinutes, RestartTimeoutMinutes,
                        RestartDriverStatuses, DutyCycleType.Us60H7D);
            }
        }
    }
}
