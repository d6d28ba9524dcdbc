/*
 * Lists trip order states numbered 1 to 10, each with a display text. No member has the value 0,
 * so a default or uninitialized value matches no named state.
 */
namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum TripOrderStatus
    {
        [StringValue("Un-Assigned")]
        UnAssigned = 1,

        [StringValue("Assigned")]
        Assigned = 2,

        [StringValue("In Progress")]
        InProgress = 3,

        [StringValue("Completed")]
        Completed = 4,

        [StringValue("Deleted")]
        Deleted = 5,

        [StringValue("Created")]
        Created = 6,

        [StringValue("Loaded")]
        Loaded = 7,

        [StringValue("Unloaded")]
        Unloaded = 8,

        [StringValue("Pending")]
        Pending = 9,

        [StringValue("Updated")]
        Updated = 10,
    }
}
