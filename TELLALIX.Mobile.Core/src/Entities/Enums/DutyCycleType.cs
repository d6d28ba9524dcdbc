namespace TELLALIX.Mobile.Core.Entities.Enums
{
    /// <summary>
    /// Describes the allowed driving times during a given period.
    /// </summary>
    public enum DutyCycleType
    {
        /// <summary>
        /// United States duty cycle specifying a maximum driving time of 70 in any 8 Days.
        /// </summary>
        Us70H8D = 1,

        /// <summary>
        /// United States duty cycle specifying a maximum driving time of 60 in any 7 Days.
        /// </summary>
        Us60H7D = 2,

        SixtyFreight = Us60H7D,
    }
}
