/*
 * Marks a row's sync state; Synced aliases None as 0, so Created is 1, Updated 2 and Deleted 3.
 */
namespace TELLALIX.Mobile.Core.Entities.DB
{
    public enum SyncType
    {
        None,

        Synced = None,

        Created,

        Updated,

        Deleted
    }
}
