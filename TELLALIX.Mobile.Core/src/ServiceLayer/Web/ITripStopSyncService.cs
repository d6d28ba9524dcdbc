namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes trip stops with the server.
    /// </summary>
    public interface ITripStopSyncService : ILightEntitySyncService
    {
    }
}
