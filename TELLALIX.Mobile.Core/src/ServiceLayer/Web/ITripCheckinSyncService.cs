namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes trip check-ins with the server.
    /// </summary>
    public interface ITripCheckinSyncService : ILightEntitySyncService
    {
    }
}
