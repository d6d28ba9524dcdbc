namespace TELLALIX.Mobile.Core.Entities.Enums
{
    /// <summary>
    /// Check-ins a stop needs before it counts as checked in, as kept in the trip check-in type.
    /// </summary>
    public enum CheckInStatus
    {
        /// <summary>
        /// The driver has arrived at the stop.
        /// </summary>
        CheckedIn = CheckInType.Arrive,

        /// <summary>
        /// The driver has departed from the stop.
        /// </summary>
        CheckedInManual = CheckInType.Depart
    }
}
