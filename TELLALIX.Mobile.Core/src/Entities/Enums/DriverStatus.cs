namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum DriverStatus
    {
        /// <summary>
        /// The driving.
        /// </summary>
        [StringValue("Driving")]
        Driving = 1,

        /// <summary>
        /// The on duty.
        /// </summary>
        [StringValue("On Duty")]
        OnDuty = 2,

        /// <summary>
        /// The off duty.
        /// </summary>
        [StringValue("Off Duty")]
        OffDuty = 3,

        /// <summary>
        /// The sleeper.
        /// </summary>
        [StringValue("Sleeper")]
        Sleeper = 4,

        D = Driving,
        On = OnDuty,
        Off = OffDuty,
        SB = Sleeper
    }
}
