namespace TELLALIX.Mobile.Core.Entities.Enums
{
    /// <summary>
    /// Enums to identify type of vehicle.
    /// </summary>
    public enum EquipmentTypes
    {
        /// <summary>
        /// Van type.
        /// </summary>
        Van = 1,

        /// <summary>
        /// Flat bed.
        /// </summary>
        Flatbed = 2,

        /// <summary>
        /// Reefer.
        /// </summary>
        Reefer = 3,

        /// <summary>
        /// Dump car.
        /// </summary>
        Dump = 4,

        /// <summary>
        /// Straight.
        /// </summary>
        Straight = 5,

        /// <summary>
        /// LTL.
        /// </summary>
        LTL = 6
    }
}
