namespace TELLALIX.Mobile.Core.Entities.DB
{
    public enum SyncType
    {
        None,

        Created,

        Updated,

        Deleted
    }
}
