namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes trip points of interest with the server.
    /// </summary>
    public interface IPoiSyncService : ILightEntitySyncService
    {
    }
}
