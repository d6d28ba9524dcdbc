/*
 * Lists check-in kinds, 0 to 4, each with a display text; InTransit's text is In-Transit.
 */
namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum CheckInType
    {
        [StringValue("Arrive")]
        Arrive = 0,
        [StringValue("Loaded")]
        Loaded = 1,
        [StringValue("Unloaded")]
        Unloaded = 2,
        [StringValue("Depart")]
        Depart = 3,
        [StringValue("In-Transit")]
        InTransit = 4
    }
}
