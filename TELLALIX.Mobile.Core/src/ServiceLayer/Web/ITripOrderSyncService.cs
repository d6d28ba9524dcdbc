namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes trip orders with the server.
    /// </summary>
    public interface ITripOrderSyncService : ILightEntitySyncService
    {
    }
}
