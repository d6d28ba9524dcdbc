/*
 * Lists stop actions numbered 1 to 6 with display texts; no member has the default value 0.
 */
namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum TripStopAction
    {
        [StringValue("Other")]
        Other = 1,
        [StringValue("Repair")]
        Repair = 2,
        [StringValue("Hotel")]
        Hotel = 3,
        [StringValue("Scale")]
        Scale = 4,
        [StringValue("Truck Stop")]
        TruckStop = 5,
        [StringValue("Shipping")]
        Shipping = 6
    }
}
