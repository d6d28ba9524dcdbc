/*
 * Lists stop types 1 to 5; Pickup equals Origin (4) and Drop equals Destination (5), so stored
 * values cannot tell them apart.
 */
namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum TripStopType
    {
        [StringValue("Both")]
        Both = 1,
        [StringValue("Unload")]
        Unload = 2,
        [StringValue("Load")]
        Load = 3,
        [StringValue("Origin")]
        Origin = 4,
        [StringValue("Destination")]
        Destination = 5,
        Pickup = Origin,
        Drop = Destination
    }
}
